/*
 * Lets other code in this assembly reach the protected lookup methods inherited from the base
 * service locator. It otherwise behaves exactly like UnityServiceLocatorEx, including its separate
 * child container for default services.
 */
using Lannorex.DomainFramework.Common.Locator;
using Unity;
using System;
using System.Collections.Generic;

namespace Lannorex.DomainFramework.UnityLocator
{
	/// <summary>
	/// Сервис получения зависимости на основе контейнера IUnityContainer.
	/// </summary>
	internal class UnityServiceLocatorWrapper : UnityServiceLocatorEx
	{
		internal UnityServiceLocatorWrapper(IUnityContainer container) : base(container) { }

		internal object CallDoGetInstance(Type serviceType, string key)
		{
			return DoGetInstance(serviceType, key);
		}

		internal IEnumerable<object> CallDoGetAllInstances(Type serviceType)
		{
			return DoGetAllInstances(serviceType);
		}
	}
}
