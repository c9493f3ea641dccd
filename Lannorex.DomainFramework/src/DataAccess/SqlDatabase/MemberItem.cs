using System;
using System.Reflection;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Шаг цепочки обращений к членам: член и тип, в котором он объявлен.
    /// </summary>
    internal class MemberItem
    {
        public MemberInfo Member { get; set; }

        public Type MemberType { get; set; }
    }
}
