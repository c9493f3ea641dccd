using System.Collections.Generic;
using Microsoft.Practices.Unity;

namespace Lannorex.DomainFramework.Common.Locator
{
    // Обертка для сервис-локатара.
    // Нужня т.к. методы получения сервисов по умолчанию объявлены как proected,
    // что не позволяет получить доступ к ним в тестах
    internal class UnityServiceLocatorWrapper : UnityServiceLocatorEx
    {

        internal UnityServiceLocatorWrapper(IUnityContainer container) : base(container)
        {
        }

        /// <summary>
        /// Exposes the protected lookup so tests can call it directly; the key goes through
        /// unchanged to the base.
        /// </summary>
        internal object CallDoGetInstance(System.Type serviceType, string key)
        {
            return base.DoGetInstance(serviceType, key);
        }

        /// <summary>
        /// Same purpose for the protected lookup that returns all instances of a type.
        /// </summary>
        internal IEnumerable<object> CallDoGetAllInstances(System.Type serviceType)
        {
            return base.DoGetAllInstances(serviceType);
        }
    }
}
