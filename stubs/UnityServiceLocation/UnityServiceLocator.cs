// Stand-in for Unity's CommonServiceLocator adapter (package Unity.ServiceLocation, not served here).
// Written from the project's callers: 005's UnityServiceLocatorEx derives from it, calls the
// protected DoGetInstance/DoGetAllInstances and disposes it.
using System;
using System.Collections.Generic;
using CommonServiceLocator;

namespace Unity
{
    /// <summary>
    /// IServiceLocator over a Unity container: instances are resolved by the container.
    /// </summary>
    public class UnityServiceLocator : ServiceLocatorImplBase, IDisposable
    {
        private IUnityContainer _container;

        public UnityServiceLocator(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Resolves the type, by name when a key is given.
        /// </summary>
        protected override object DoGetInstance(Type serviceType, string key)
        {
            if (_container == null)
            {
                throw new ObjectDisposedException("container");
            }
            return _container.Resolve(serviceType, key);
        }

        /// <summary>
        /// All named registrations of the type.
        /// </summary>
        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            if (_container == null)
            {
                throw new ObjectDisposedException("container");
            }
            return _container.ResolveAll(serviceType);
        }

        /// <summary>
        /// Disposes the container.
        /// </summary>
        public void Dispose()
        {
            if (_container != null)
            {
                _container.Dispose();
                _container = null;
            }
        }
    }
}
