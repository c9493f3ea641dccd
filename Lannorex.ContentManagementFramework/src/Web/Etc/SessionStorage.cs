using System.Web;
using Lannorex.ContentManagementFramework.SystemFacade.Common;
using Lannorex.DomainFramework.Common;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Web.Etc
{
    /// <summary>
    /// Транзитный объект в сессии
    /// </summary>
    [ComVisible(false)]
    public class SessionStorage<T> : IStorage<T>
    {
        /// <summary>
        /// Текущий контекст
        /// </summary>
        [ComVisible(false)]
        public virtual HttpContextBase CurrentContext
        {
            [ComVisible(false)]
            get
            {
                // An explicitly set context wins; otherwise each read wraps HttpContext.Current,
                // so outside a request Session access fails.
                return _currentContext ?? new HttpContextWrapper(HttpContext.Current);
            }
            [ComVisible(false)]
            set 
            {
                _currentContext = value;
            }
        }

        private HttpContextBase _currentContext;

        /// <summary>
        /// Computed once per closed generic type; the parameterless overloads all use this full
        /// type name as the session key, so two storages of the same T share one slot.
        /// </summary>
        private static readonly string _typeName = typeof(T).FullName;

        /// <summary>
        /// Ключ текущей сессии
        /// </summary>
        [ComVisible(false)]
        public virtual string StorageKey
        {
            [ComVisible(false)]
            get
            {
                // This is the session id, not the key objects are stored under.
                return CurrentContext.Session.SessionID;
            }
        }

        /// <summary>
        /// Получить объект
        /// </summary>
        /// <returns>Объект типа T</returns>
        [ComVisible(false)]
        public virtual T GetProperty()
        {
            return this.GetProperty(_typeName);
        }

        /// <summary>
        /// Получить объект по ключу
        /// </summary>
        /// <param name="key">Ключ для получения объекта</param>
        /// <returns>Объект типа T</returns>
        [ComVisible(false)]
        public virtual T GetProperty(string key)
        {
            Guard.ArgumentNotNull(key, "key");
            // A missing key gives null; for a value type T the unboxing cast then throws
            // NullReferenceException, and a stored value of another type throws
            // InvalidCastException.
            return (T)CurrentContext.Session[key];
        }

        /// <summary>
        /// Сохранить объект
        /// </summary>
        /// <param name="value">Объект типа T</param>
        [ComVisible(false)]
        public virtual void SetProperty(T value)
        {
            this.SetProperty(_typeName, value);
        }

        /// <summary>
        /// Сохранить объект по ключу
        /// </summary>
        /// <param name="key">Ключ для сохранения объекта</param>
        /// <param name="value">Объект типа T</param>
        [ComVisible(false)]
        public virtual void SetProperty(string key, T value)
        {
            Guard.ArgumentNotNull(key, "key");
            CurrentContext.Session[key] = value;
        }

        /// <summary>
        /// Очистить хранилище
        /// </summary>
        [ComVisible(false)]
        public virtual void Remove()
        {
            this.Remove(_typeName);
        }

        /// <summary>
        /// Очистить хранилище по ключу
        /// </summary>
        /// <param name="key">Ключ</param>
        [ComVisible(false)]
        public virtual void Remove(string key)
        {
            Guard.ArgumentNotNull(key, "key");
            CurrentContext.Session.Remove(key);
        }
    }
}
