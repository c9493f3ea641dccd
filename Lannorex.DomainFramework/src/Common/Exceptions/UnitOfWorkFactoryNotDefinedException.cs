using System;

namespace Lannorex.DomainFramework.Common.Exceptions
{
    /// <summary>
    /// Unit of work factory isn't registered.
    /// </summary>
    [Serializable]
    public class UnitOfWorkFactoryNotDefinedException : InvalidOperationException
    {
        public UnitOfWorkFactoryNotDefinedException()
            : base("Unit of work factory isn't registered")
        {
        }
    }
}
