using System;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Сущности этого типа не кэшируются бизнес-сервисом.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
    public sealed class NoCachingAttribute : Attribute
    {
    }
}
