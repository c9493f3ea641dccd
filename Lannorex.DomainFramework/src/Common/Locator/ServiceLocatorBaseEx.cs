namespace Lannorex.DomainFramework.Common.Locator
{
    using System;
    using System.Collections.Generic;
    using CommonServiceLocator;

    /// <summary>
    /// Wraps interface <see cref="IServiceLocatorEx"/>, provides simple implementation of <see cref="IServiceLocator"/>.
    /// </summary>
    public abstract class ServiceLocatorBaseEx : ServiceLocatorImplBase, IServiceLocatorWithLazy, IServiceLocatorEx
    {
        /// <summary>
        /// Sync root object
        /// </summary>
        /// <remarks>Used for thread safe operations on locator.</remarks>
        private static object _syncRoot = new object();

        /// <summary>
        /// Dictionary of LazyInitActions
        /// </summary>
        private Dictionary<string, LazyInitLocatorActionInvoker> _initActions = new Dictionary<string, LazyInitLocatorActionInvoker>();

        #region IServiceLocatorEx Members

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract void Register<TService>(TService service);

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract void Register<TService>(string key, TService service);

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract void Register(Type typeFrom, Type typeTo);

       /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract void Register(Type typeFrom, Type typeTo, string key);

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract bool IsRegistered<TService>();

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract bool IsRegistered<TService>(string key);

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract bool IsRegistered(Type serviceType);

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract bool IsRegistered(Type serviceType, string key);

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract void SetDefaultService<TService>(TService service);

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract void SetDefaultService(Type serviceType);

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract TService GetDefaultService<TService>();

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract object GetDefaultService(Type serviceType);

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract bool IsDefaultServiceRegistered<TService>();

        /// <summary>
        /// <see cref="IServiceLocatorEx"/>
        /// </summary>
        public abstract bool IsDefaultServiceRegistered(Type serviceType);

        #endregion

        #region ServiceLocatorImplBase

        /// <summary>
        /// <see cref="IServiceProvider"/>
        /// </summary>
        public override object GetInstance(Type serviceType)
        {
            Guard.ArgumentNotNull(serviceType, "serviceType");

            // The init action runs before IsRegistered, so services it registers are seen by this
            // lookup.
            DoInitAction(serviceType.FullName);

            // Unregistered types fall back to the default service instead of throwing.
            return IsRegistered(serviceType) ? 
                base.GetInstance(serviceType) : 
                GetDefaultService(serviceType);
        }

        /// <summary>
        /// <see cref="IServiceProvider"/>
        /// </summary>
        public override object GetInstance(Type serviceType, string key)
        {
            Guard.ArgumentNotNull(serviceType, "serviceType");

            DoInitAction(serviceType.FullName);

            // Keyed lookups have no default-service fallback.
            return base.GetInstance(serviceType, key);
        }

        /// <summary>
        /// <see cref="IServiceProvider"/>
        /// </summary>
        public override IEnumerable<object> GetAllInstances(Type serviceType)
        {
            Guard.ArgumentNotNull(serviceType, "serviceType");
            
            // Every pending action runs, not only the one for serviceType, since any action may
            // register an implementation of it.
            DoAllInitActions();

            return base.GetAllInstances(serviceType);
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public override T GetInstance<T>()
        {
            // typeof(T).FullName is the same key that DefineInitAction<T> stores, so generic and
            // Type-based requests share one action.
            DoInitAction(typeof(T).FullName);

            return this.IsRegistered<T>() ? 
                base.GetInstance<T>() : 
                this.GetDefaultService<T>();
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public override T GetInstance<T>(string key)
        {
            // Unlike GetInstance(Type, string), this overload rejects a null or empty key.
            Guard.ArgumentNotEmpty(key, "key");

            DoInitAction(typeof(T).FullName);
            
            return base.GetInstance<T>(key);
        }

        /// <summary>
        /// Gets all instances.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public override IEnumerable<T> GetAllInstances<T>()
        {
            DoAllInitActions();

            return base.GetAllInstances<T>();
        }

        /// <summary>
        /// Provides service for specific type.
        /// </summary>
        /// <param name="serviceType">Type, that is requesting a provider.</param>
        /// <returns>Service instance</returns>
        public override object GetService(Type serviceType)
        {
            Guard.ArgumentNotNull(serviceType, "serviceType");

            // Runs the init action before delegating, the same as GetInstance.
            DoInitAction(serviceType.FullName);

            return base.GetService(serviceType);
        }

        #endregion

        #region ILocatorInitActions

        public virtual void DefineInitAction<T>(LazyInitLocatorAction action)
        {
            // A null action is ignored without error.
            if (action != null)
                RegisterInitAction(
                    typeof(T).FullName, 
                    action);
        }

        public virtual void DefineInitAction(Type type, LazyInitLocatorAction action)
        {
            // A null type or null action is ignored without error.
            if (type != null && action != null)
                RegisterInitAction(
                    type.FullName, 
                    action);
        }

        #endregion

        /// <summary>
        /// Registers the init action.
        /// </summary>
        private void RegisterInitAction(string typeDef, LazyInitLocatorAction action)
        {
            // The lock object is static, so all locator instances share one lock.
            lock (_syncRoot)
            {
                if (_initActions.ContainsKey(typeDef))
                {
                    // A new invoker starts with YetRun false, so a redefined action runs again on
                    // the next request even if the old one already ran.
                    _initActions[typeDef] = new LazyInitLocatorActionInvoker() { Action = action };
                }
                else
                {
                    _initActions.Add(typeDef, new LazyInitLocatorActionInvoker() { Action = action });
                }
            }
        }

        /// <summary>
        /// Do init action
        /// </summary>
        /// <param name="typeDef"></param>
        private void DoInitAction(string typeDef)
        {
            LazyInitLocatorActionInvoker initAction;

            lock (_syncRoot)
            {
                // Types with no defined action pass straight through.
                if (_initActions.ContainsKey(typeDef))
                {
                    initAction = _initActions[typeDef];

                    if (!initAction.YetRun)
                    {
                        // The action runs while the lock is held, so other threads requesting any
                        // type wait until it finishes.
                        // YetRun is set before Invoke so a nested request for the same type skips
                        // the action; it is cleared if the action throws, so the action runs
                        // again on the next request.
                        initAction.YetRun = true;
                        try
                        {
                            initAction.Action.Invoke();
                        }
                        catch
                        {
                            initAction.YetRun = false;
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Do all init actions
        /// </summary>
        private void DoAllInitActions()
        {
            LazyInitLocatorActionInvoker initAction;

            lock (_syncRoot)
            {
                foreach (var item in _initActions)
                {
                    initAction = item.Value;

                    // Actions already run by DoInitAction are skipped here, so each action runs at
                    // most once successfully.
                    if (!initAction.YetRun)
                    {
                        initAction.YetRun = true;
                        try
                        {
                            initAction.Action.Invoke();
                        }
                        catch
                        {
                            initAction.YetRun = false;
                            throw;
                        }
                    }
                }
            }
        }
    }
}
