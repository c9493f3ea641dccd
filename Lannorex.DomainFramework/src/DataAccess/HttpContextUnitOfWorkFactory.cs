using System.Globalization;
using System.Web;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Configuration;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess
{
    /// <summary>
    /// Фабрика, хранящая одну единицу работы на запрос в HttpContext.Items
    /// (вне запроса - в контексте текущего потока).
    /// </summary>
    public abstract class HttpContextUnitOfWorkFactory<T> : IUnitOfWorkFactory<T> where T : class, IEntityObject, new()
    {
        /// <summary>
        /// Формат ключа в HttpContext.Items; {0} - полное имя типа сущности.
        /// </summary>
        protected abstract string FactoryKeyFormat { get; }

        /// <summary>
        /// Текущий HttpContext либо контекст потока вне запроса.
        /// </summary>
        protected HttpContextBase CurrentHttpContext
        {
            get
            {
                return HttpContext.Current == null ? (HttpContextBase)DummyHttpContext.GetInstance() : new HttpContextWrapper(HttpContext.Current);
            }
        }

        private string FactoryKey
        {
            get { return string.Format(CultureInfo.InvariantCulture, FactoryKeyFormat, typeof(T).FullName); }
        }

        /// <summary>
        /// Создает новую единицу работы.
        /// </summary>
        public abstract IUnitOfWork<T> Create(bool withTransaction);

        /// <summary>
        /// Создает единицу работы на подключении и транзакции заданной.
        /// </summary>
        public abstract IUnitOfWork<T> CreateFrom<TMain>(IUnitOfWork<TMain> unitOfWork) where TMain : class;

        public abstract void CommitTransaction();

        public abstract void RollbackTransaction();

        public IUnitOfWork<T> Get()
        {
            return Get(false);
        }

        /// <summary>
        /// Возвращает единицу работы запроса. Новая создается, если ее нет, если ее транзакция
        /// завершена, или если нужна транзакция, а у текущей ее нет.
        /// </summary>
        public IUnitOfWork<T> Get(bool withTransaction)
        {
            var items = CurrentHttpContext.Items;
            var current = items[FactoryKey] as IUnitOfWork<T>;
            var db = current as IDbUnitOfWork;
            var usable = current != null
                && (db == null || (db.Transaction == null ? !withTransaction : db.Transaction.Connection != null));

            if (!usable)
            {
                if (current != null)
                {
                    Release(current);
                }
                current = Create(withTransaction);
                items[FactoryKey] = current;
            }
            return current;
        }

        public void Join<TMain>(IUnitOfWork<TMain> unitOfWork) where TMain : class
        {
            var items = CurrentHttpContext.Items;
            var current = items[FactoryKey] as IUnitOfWork<T>;
            if (current != null)
            {
                Release(current);
            }
            items[FactoryKey] = CreateFrom(unitOfWork);
        }

        /// <summary>
        /// Убирает единицу работы из контекста, если она не держит незавершенную транзакцию.
        /// </summary>
        public void Close()
        {
            var items = CurrentHttpContext.Items;
            var current = items[FactoryKey] as IUnitOfWork<T>;
            var db = current as IDbUnitOfWork;
            if (current == null || (db != null && db.Transaction != null && db.Transaction.Connection != null))
            {
                return;
            }
            items.Remove(FactoryKey);
            Release(current);
        }

        /// <summary>
        /// Закрывает подключение единицы работы, если оно принадлежит только ей
        /// (транзакционное или созданное отдельно по настройке AlwaysCreateNewConnection).
        /// </summary>
        private static void Release(IUnitOfWork<T> unitOfWork)
        {
            var db = unitOfWork as IDbUnitOfWork;
            if (db != null && db.Connection != null && (db.Transaction != null || DataRepositoryConfiguration.AlwaysCreateSqlConnection))
            {
                db.Connection.Dispose();
            }
        }
    }
}
