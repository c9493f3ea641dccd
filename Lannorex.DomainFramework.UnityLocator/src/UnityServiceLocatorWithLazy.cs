/*
 * Exposes a Unity container through the locator base class by forwarding each registration,
 * lookup, default-service and resolution member to one UnityServiceLocatorWrapper built around
 * that container. This class keeps no lookup state of its own, and results from the wrapper are
 * returned unchanged. The base class reaches resolution through the protected DoGetInstance and
 * DoGetAllInstances hooks, which also pass straight to the wrapper. Disposal releases the wrapper
 * once and then drops the reference to it.
 */
using System;
using System.Collections.Generic;
using Lannorex.DomainFramework.Common.Locator;
using Unity;

namespace Lannorex.DomainFramework.UnityLocator
{
    public class UnityServiceLocatorWithLazy : ServiceLocatorBaseEx, IDisposable
    {
        /// <summary>
        /// This is the target of every forwarding member. It is set in the constructor and set to
        /// null by Dispose(bool), so it is non-null only from construction until disposal.
        /// </summary>
        private UnityServiceLocatorWrapper _unityServiceLocatorWrapper;
        /// <summary>
        /// Records that Dispose(bool) has run, so that later calls skip releasing the wrapper.
        /// </summary>
        private bool _isDisposed = false;

        public UnityServiceLocatorWithLazy(IUnityContainer container)
        {
            // The container goes only to the wrapper; this class keeps no reference of its own to
            // it.
            _unityServiceLocatorWrapper = new UnityServiceLocatorWrapper(container);
        }

        public override void Register<TService>(TService service)
        {
            _unityServiceLocatorWrapper.Register(service);
        }

        public override void Register<TService>(string key, TService service)
        {
            _unityServiceLocatorWrapper.Register(key, service);
        }

        /// <summary>
        /// Arguments are passed on in the same order, implementation type last.
        /// </summary>
        public override void Register(Type typeFrom, Type typeTo)
        {
            _unityServiceLocatorWrapper.Register(typeFrom, typeTo);
        }

        public override void Register(Type typeFrom, Type typeTo, string key)
        {
            _unityServiceLocatorWrapper.Register(typeFrom, typeTo, key);
        }

        public override bool IsRegistered<TService>()
        {
            return _unityServiceLocatorWrapper.IsRegistered<TService>();
        }

        public override bool IsRegistered<TService>(string key)
        {
            return _unityServiceLocatorWrapper.IsRegistered<TService>(key);
        }

        public override bool IsRegistered(Type serviceType)
        {
            return _unityServiceLocatorWrapper.IsRegistered(serviceType);
        }

        public override bool IsRegistered(Type serviceType, string key)
        {
            return _unityServiceLocatorWrapper.IsRegistered(serviceType, key);
        }

        public override void SetDefaultService<TService>(TService service)
        {
            _unityServiceLocatorWrapper.SetDefaultService(service);
        }

        public override void SetDefaultService(Type serviceType)
        {
            _unityServiceLocatorWrapper.SetDefaultService(serviceType);
        }

        public override TService GetDefaultService<TService>()
        {
            return _unityServiceLocatorWrapper.GetDefaultService<TService>();
        }

        public override object GetDefaultService(Type serviceType)
        {
            return _unityServiceLocatorWrapper.GetDefaultService(serviceType);
        }

        public override bool IsDefaultServiceRegistered<TService>()
        {
            return _unityServiceLocatorWrapper.IsDefaultServiceRegistered<TService>();
        }

        public override bool IsDefaultServiceRegistered(Type serviceType)
        {
            return _unityServiceLocatorWrapper.IsDefaultServiceRegistered(serviceType);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _unityServiceLocatorWrapper.CallDoGetAllInstances(serviceType);
        }

        /// <summary>
        /// This is the base-class hook for single resolution, and the key is handed on unchanged.
        /// </summary>
        protected override object DoGetInstance(Type serviceType, string key)
        {
            return _unityServiceLocatorWrapper.CallDoGetInstance(serviceType, key);
        }

        public void Dispose()
        {
            // Passing true lets Dispose(bool) release the wrapper.
            Dispose(true);
            // This class declares no finalizer, so the call matters only to derived types that add
            // one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When disposing is false, the wrapper is left untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    if (_unityServiceLocatorWrapper != null)
                    {
                        _unityServiceLocatorWrapper.Dispose();
                        _unityServiceLocatorWrapper = null;
                    }
                }
            }

            // This is set outside the outer check. A first call with disposing false therefore
            // still marks the object as disposed, and a later Dispose() will not release the
            // wrapper.
            _isDisposed = true;
        }
    }
}
