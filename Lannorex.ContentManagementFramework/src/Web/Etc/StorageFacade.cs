using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.SystemFacade.Common;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Web.Etc
{
    /// <summary>
    /// Транзитный объект в сессии с разрешением зависимости, устанавливающии SessionStorage, как хранилище по умолчанию
    /// </summary>
    /// <typeparam name="T">Тип хранимого объекта</typeparam>
    [ComVisible(false)]
    public sealed class StorageFacade<T> : IStorage<T>
    {
        /// <summary>
        /// Stays null until first use, so the locator lookup happens lazily.
        /// </summary>
        private IStorage<T> _storage;

        /// <summary>
        /// Экземпляр зарегистрированного через DI хранилища
        /// </summary>
        internal IStorage<T> InnerStorage
        {
            get
            {
                if (this._storage == null)
                {
                    // Resolved once and cached for this facade's lifetime; later registration
                    // changes are not seen by this instance.
                    _storage = DependencyServiceLocator.Current.GetInstance<IStorage<T>>();
                }
                return _storage;
            }
        }

        /// <summary>
        /// Ключ хранилища
        /// </summary>
        [ComVisible(false)]
        public string StorageKey
        {
            [ComVisible(false)]
            get
            {
                return InnerStorage.StorageKey;
            }
        }

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        public StorageFacade()
        {
            this._storage = null;
            // Registers SessionStorage as the fallback only if nothing is registered yet, so a
            // prior registration always wins; this must run before InnerStorage resolves.
            if (!(DependencyServiceLocator.Current.IsDefaultServiceRegistered<IStorage<T>>()))
            {
                DependencyServiceLocator.Current.SetDefaultService<IStorage<T>>(new SessionStorage<T>());
            }
        }

        /// <summary>
        /// Получить объект
        /// </summary>
        /// <returns></returns>
        [ComVisible(false)]
        public T GetProperty()
        {
            return InnerStorage.GetProperty();
        }

        /// <summary>
        /// Получить объект по ключу
        /// </summary>
        /// <param name="key">Ключ объекта</param>
        /// <returns></returns>
        [ComVisible(false)]
        public T GetProperty(string key)
        {
            return InnerStorage.GetProperty(key);
        }

        /// <summary>
        /// Сохранить объект по ключу
        /// </summary>
        /// <param name="key">Ключ объекта</param>
        /// <param name="value">Объект</param>
        [ComVisible(false)]
        public void SetProperty(string key, T value)
        {
            InnerStorage.SetProperty(key, value);
        }

        /// <summary>
        /// Сохранить объект
        /// </summary>
        /// <param name="value">Объект</param>
        [ComVisible(false)]
        public void SetProperty(T value)
        {
            InnerStorage.SetProperty(value);
        }

        /// <summary>
        /// Очистить
        /// </summary>
        [ComVisible(false)]
        public void Remove()
        {
            InnerStorage.Remove();
        }

        /// <summary>
        /// Очистить
        /// </summary>
        /// <param name="key">Ключ</param>
        [ComVisible(false)]
        public void Remove(string key)
        {
            InnerStorage.Remove(key);
        }
    }
}
