using System;
using CommonServiceLocator;

namespace Lannorex.DomainFramework.Common.Locator
{
    /// <summary>
    /// Локатор сервисов с регистрацией и сервисами по умолчанию.
    /// Сервис по умолчанию выдается, когда основной регистрации нет.
    /// </summary>
    public interface IServiceLocatorEx : IServiceLocator
    {
        void Register<TService>(TService service);

        void Register<TService>(string key, TService service);

        /// <summary>
        /// Регистрирует тип реализации <paramref name="typeTo"/> для типа <paramref name="typeFrom"/>.
        /// </summary>
        void Register(Type typeFrom, Type typeTo);

        void Register(Type typeFrom, Type typeTo, string key);

        bool IsRegistered<TService>();

        bool IsRegistered<TService>(string key);

        bool IsRegistered(Type serviceType);

        bool IsRegistered(Type serviceType, string key);

        void SetDefaultService<TService>(TService service);

        void SetDefaultService(Type serviceType);

        TService GetDefaultService<TService>();

        object GetDefaultService(Type serviceType);

        bool IsDefaultServiceRegistered<TService>();

        bool IsDefaultServiceRegistered(Type serviceType);
    }
}
