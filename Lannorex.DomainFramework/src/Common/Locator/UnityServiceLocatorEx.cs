/*
 * Wraps a Unity container as a service locator. Registration checks and base resolution use the
 * given container, while "default" services are registered into and resolved from a child
 * container created once in the constructor. The child can still resolve the parent's
 * registrations.
 */
using Microsoft.Practices.Unity;

namespace Lannorex.DomainFramework.Common.Locator
{
    internal class UnityServiceLocatorEx : UnityServiceLocator, IServiceLocatorEx
    {
        private IUnityContainer _innerContainer;
        private IUnityContainer _innerChildContainer;

        public UnityServiceLocatorEx(IUnityContainer container) : base(container)
        {
            _innerContainer = container;
            _innerChildContainer = _innerContainer.CreateChildContainer();
        }

        #region Implementation of IServiceLocatorEx

        public bool IsRegistered<TService>()
        {
            // Queries only the parent, so services added through SetDefaultService, which live in
            // the child container, are not reported here.
            return _innerContainer.IsRegistered<TService>();
        }

        public bool IsRegistered(System.Type serviceType)
        {
            return _innerContainer.IsRegistered(serviceType);
        }



        public void SetDefaultService<TService>(TService service)
        {
            _innerChildContainer.RegisterInstance(service);
        }

        public void SetDefaultService(System.Type serviceType)
        {
            _innerChildContainer.RegisterType(serviceType);
        }

        public TService GetDefaultService<TService>()
        {
            return _innerChildContainer.Resolve<TService>();
        }

        public object GetDefaultService(System.Type serviceType)
        {
            return _innerChildContainer.Resolve(serviceType);
        }

        #endregion
    }
}
