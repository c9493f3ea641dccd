/*
 * Stores and reads entities through stored procedures on the connection and transaction of the
 * current SQL unit of work. Add and Save pass the entity itself to the mapping call, so output and
 * return values flow back to the mapper. Remove, FindOne by key and FindAll go through Parameters,
 * where FindParameters may replace the default arguments. Expression searches load the whole
 * FindAll result and filter it in memory, while the command overloads just run the command.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Lannorex.DomainFramework.CacheService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Exceptions;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess.ExpressionSlicers;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Репозиторий на хранимых процедурах: добавление, сохранение, удаление, поиск по ключу и
    /// выборка всех выполняются процедурами, заданными в *SpName, через зарегистрированный
    /// <see cref="ISqlEntityDataMapper{TEntity,TKey}"/>. Поиск по выражению фильтрует выборку всех
    /// этим выражением и текущим срезом данных.
    /// </summary>
    public class SqlEntityDataRepository<TEntity, TKey> : IEntityDataRepository<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Filled by Mapper on first use. After that, changes in the locator do not reach this
        /// instance.
        /// </summary>
        private ISqlEntityDataMapper<TEntity, TKey> _mapper;

        public virtual string AddSpName { get; set; }

        public virtual string UpdateSpName { get; set; }

        public virtual string RemoveSpName { get; set; }

        public virtual string FindOneSpName { get; set; }

        public virtual string FindAllSpName { get; set; }

        /// <summary>
        /// Параметры для процедуры: получает имя процедуры и параметры по умолчанию, возвращает
        /// параметры вызова. Не задано - используются параметры по умолчанию.
        /// </summary>
        public Func<string, object, object> FindParameters { get; set; }

        protected virtual ISqlEntityDataMapper<TEntity, TKey> Mapper
        {
            get
            {
                if (_mapper == null)
                {
                    var locator = DependencyServiceLocator.Current;
                    // A registered or default-service mapper wins. Otherwise a name-based mapper
                    // with no ignored properties is built, and it is kept only in this instance,
                    // not registered.
                    _mapper = locator.IsRegistered<ISqlEntityDataMapper<TEntity, TKey>>() || locator.IsDefaultServiceRegistered<ISqlEntityDataMapper<TEntity, TKey>>()
                        ? locator.GetInstance<ISqlEntityDataMapper<TEntity, TKey>>()
                        : SqlEntityDataRepositoryConfiguration<TEntity, TKey>.CreateMapper();
                }
                return _mapper;
            }
            set { _mapper = value; }
        }

        protected virtual SqlUnitOfWork<TEntity> CurrentUnitOfWork
        {
            get
            {
                // Throws when the current unit of work is missing or isn't a SqlUnitOfWork for
                // this entity, so database operations stop before any command is built.
                var unitOfWork = UnitOfWorkController<TEntity>.GetCurrentUnitOfWork(true) as SqlUnitOfWork<TEntity>;
                if (unitOfWork == null)
                {
                    throw new UnitOfWorkNotDefinedException();
                }
                return unitOfWork;
            }
        }

        /// <summary>
        /// Every instance reports full caching unless a subclass overrides this.
        /// </summary>
        public virtual DataRepositoryCacheOptions CacheOptions
        {
            get { return DataRepositoryCacheOptions.FullCache; }
        }

        public void Add(TEntity entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");
            var unitOfWork = CurrentUnitOfWork;
            // Passing true marks a create, so the mapper builds insert parameters. The unit of
            // work is read before RequireSp, so a missing unit of work is reported before a
            // missing procedure name.
            SqlUtility<TEntity, TKey>.ExecuteNonQueryWithMapping(unitOfWork.Connection, unitOfWork.Transaction, RequireSp(AddSpName, "AddSpName"), entityObject, Mapper, true);
        }

        public void Save(TEntity entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");
            var unitOfWork = CurrentUnitOfWork;
            SqlUtility<TEntity, TKey>.ExecuteNonQueryWithMapping(unitOfWork.Connection, unitOfWork.Transaction, RequireSp(UpdateSpName, "UpdateSpName"), entityObject, Mapper, false);
        }

        public void Remove(TEntity entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");
            // The entity itself is the default argument here, unlike Remove by key, which sends an
            // object with a single Id property.
            Execute(RequireSp(RemoveSpName, "RemoveSpName"), entityObject);
        }

        public void Remove(TKey id)
        {
            Execute(RequireSp(RemoveSpName, "RemoveSpName"), new { Id = id });
        }

        public TEntity FindOne(TKey id)
        {
            // Only the first row is kept, and no row gives null.
            return Read(RequireSp(FindOneSpName, "FindOneSpName"), new { Id = id }).FirstOrDefault();
        }

        public TEntity FindOne(Expression<Func<TEntity, bool>> expression)
        {
            return Find(expression).FirstOrDefault();
        }

        public TEntity FindOne(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
        {
            return FindOne(expression);
        }

        public TEntity FindOne(IEntityCommand<TEntity> command)
        {
            Guard.ArgumentNotNull(command, "command");
            return command.ExecuteOne();
        }

        public IQueryable<TEntity> Find(Expression<Func<TEntity, bool>> expression)
        {
            Guard.ArgumentNotNull(expression, "expression");
            // The adapted expression is compiled to a delegate, so filtering runs in memory over
            // every row FindAll returned. The result is a LINQ-to-objects query, not a database
            // query.
            return FindAll().Where(SlicerHelper.AdaptEpression(expression).Compile()).AsQueryable();
        }

        public IQueryable<TEntity> Find(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
        {
            return Find(expression);
        }

        public IQueryable<TEntity> Find(IEntityCommand<TEntity> command)
        {
            Guard.ArgumentNotNull(command, "command");
            return command.Execute();
        }

        public IQueryable<TEntity> FindAll()
        {
            // Null default arguments mean the procedure gets no parameters unless FindParameters
            // supplies some.
            return Read(RequireSp(FindAllSpName, "FindAllSpName"), null).AsQueryable();
        }

        public IQueryable<TEntity> FindAll(Expression<Func<TEntity, object>> selectExpression)
        {
            return FindAll();
        }

        public void Execute(IEntityCommand<TEntity> command)
        {
            Guard.ArgumentNotNull(command, "command");
            command.Execute();
        }

        private System.Collections.Generic.IEnumerable<TEntity> Read(string sp, object defaultParameters)
        {
            var unitOfWork = CurrentUnitOfWork;
            // The reader is fully read into a list before this returns, so enumeration happens
            // after the command is closed.
            return SqlUtility<TEntity, TKey>.ExecuteReader(unitOfWork.Connection, unitOfWork.Transaction, sp, Parameters(sp, defaultParameters), Mapper);
        }

        private void Execute(string sp, object defaultParameters)
        {
            var unitOfWork = CurrentUnitOfWork;
            SqlUtility<TEntity, TKey>.ExecuteNonQuery(unitOfWork.Connection, unitOfWork.Transaction, sp, Parameters(sp, defaultParameters), Mapper);
        }

        private object Parameters(string sp, object defaultParameters)
        {
            // Example: FindOne(5) passes the FindOneSpName value and { Id = 5 } to FindParameters,
            // and its result is what the mapper turns into procedure parameters.
            return FindParameters == null ? defaultParameters : FindParameters(sp, defaultParameters);
        }

        private static string RequireSp(string sp, string name)
        {
            if (string.IsNullOrEmpty(sp))
            {
                // Example: when AddSpName is null or empty on a Customer repository, the message
                // reads "AddSpName isn't set for the Customer repository".
                throw new NotSupportedException(string.Format("{0} isn't set for the {1} repository", name, typeof(TEntity).Name));
            }
            return sp;
        }
    }
}
