/*
 * Wraps a Unity container as a service locator with two separate registries. Register and
 * IsRegistered work on the container passed to the constructor. The SetDefaultService,
 * GetDefaultService and IsDefaultServiceRegistered methods work on a child container that the
 * constructor creates once. Entries added to the child are not visible from the parent.
 */
using System;
using Unity;
using Lannorex.DomainFramework.Common.Locator;
using CommonServiceLocator;

namespace Lannorex.DomainFramework.UnityLocator
{
	/// <summary>
	/// Сервис получения зависимости на основе контейнера IUnityContainer.
	/// </summary>
	internal class UnityServiceLocatorEx : UnityServiceLocator, IServiceLocatorEx
	{
		private readonly IUnityContainer _innerContainer;
		/// <summary>
		/// Child of _innerContainer that holds the default-service registrations, kept apart from
		/// those made through Register.
		/// </summary>
		private readonly IUnityContainer _innerChildContainer;

		public UnityServiceLocatorEx(IUnityContainer container) : base(container)
		{
			_innerContainer = container;
			_innerChildContainer = _innerContainer.CreateChildContainer();
		}

		public void Register<TService>(TService service)
		{
			_innerContainer.RegisterInstance(service);
		}

		public void Register<TService>(string key, TService service)
		{
			_innerContainer.RegisterInstance(key, service);
		}

		public void Register(Type typeFrom, Type typeTo)
		{
			_innerContainer.RegisterType(typeFrom, typeTo);
		}

		public void Register(Type typeFrom, Type typeTo, string key)
		{
			_innerContainer.RegisterType(typeFrom, typeTo, key);
		}

		public bool IsRegistered<TService>()
		{
			return _innerContainer.IsRegistered<TService>();
		}

		public bool IsRegistered<TService>(string key)
		{
			return _innerContainer.IsRegistered<TService>(key);
		}

		public bool IsRegistered(Type serviceType)
		{
			return _innerContainer.IsRegistered(serviceType);
		}

		public bool IsRegistered(Type serviceType, string key)
		{
			return _innerContainer.IsRegistered(serviceType, key);
		}

		public void SetDefaultService<TService>(TService service)
		{
			// Registers in the child only, so IsRegistered on the parent does not see this
			// instance. A later call for the same TService replaces it.
			_innerChildContainer.RegisterInstance(service);
		}

		public void SetDefaultService(Type serviceType)
		{
			_innerChildContainer.RegisterType(serviceType);
		}

		public TService GetDefaultService<TService>()
		{
			// Resolving from the child falls back to parent registrations when the child has none
			// for TService.
			return _innerChildContainer.Resolve<TService>();
		}

		public object GetDefaultService(Type serviceType)
		{
			return _innerChildContainer.Resolve(serviceType);
		}

		public bool IsDefaultServiceRegistered<TService>()
		{
			return _innerChildContainer.IsRegistered<TService>();
		}

		public bool IsDefaultServiceRegistered(Type serviceType)
		{
			return _innerChildContainer.IsRegistered(serviceType);
		}
	}
}
