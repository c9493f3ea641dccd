using System.Collections.Generic;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Свойства <typeparamref name="T"/>, которые не передаются в параметры процедур (IgnoreTo)
    /// и не читаются из результатов (IgnoreFrom).
    /// </summary>
    public class SqlMap<T> where T : class, new()
    {
        public IList<string> IgnoreToProperties { get; set; }

        public IList<string> IgnoreFromProperties { get; set; }
    }
}
