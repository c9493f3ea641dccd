using System;

namespace Lannorex.DomainFramework.Common.Exceptions
{
    /// <summary>
    /// Unit of work isn't defined.
    /// </summary>
    [Serializable]
    public class UnitOfWorkNotDefinedException : InvalidOperationException
    {
        public UnitOfWorkNotDefinedException()
            : base("Unit of work isn't defined")
        {
        }
    }
}
