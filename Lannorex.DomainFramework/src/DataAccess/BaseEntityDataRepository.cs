using System;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using Lannorex.DomainFramework.CacheService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess
{
    /// <summary>
    /// Base class for data repositories.
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TRepository"></typeparam>
    public abstract class BaseEntityDataRepository<TEntity, TKey, TRepository> : IEntityDataRepository<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
        where TRepository : class
    {
        /// <summary>
        /// Resolved lazily from the service locator on first use unless a mapper was assigned
        /// through the setter.
        /// </summary>
        private IEntityDataRepositoryMapper<TEntity, TRepository> _mapper;

        #region Abstract members

        /// <summary>
        /// Adds the repository entity to the db.
        /// </summary>
        /// <param name="repositoryEntity">The repository entity.</param>
        protected abstract void AddToRepository(TRepository repositoryEntity);

        /// <summary>
        /// Saves the repository entity to the db.
        /// </summary>
        /// <param name="repositoryEntity">The repository entity.</param>
        protected abstract void SaveToRepository(TRepository repositoryEntity);

        /// <summary>
        /// Deletes the repository entity from the repository.
        /// </summary>
        /// <param name="repositoryEntity">The repository entity.</param>
        protected abstract void DeleteFromRepository(TRepository repositoryEntity);

        /// <summary>
        /// Deletes the repository entity from the repository.
        /// </summary>
        /// <param name="id">The id.</param>
        protected abstract void DeleteFromRepository(TKey id);

        /// <summary>
        /// Gets the db linq query.
        /// </summary>
        /// <returns></returns>
        protected abstract IQueryable<TEntity> AsQueryable();

        #endregion

        /// <summary>
        /// Gets the entity mapper.
        /// </summary>
        /// <value>The mapper.</value>
        protected virtual IEntityDataRepositoryMapper<TEntity, TRepository> Mapper
        {
            get
            {
                if (_mapper == null)
                {
                    // Resolution happens once per repository instance and the result is cached, so
                    // later registrations in the locator are not seen by this instance.
                    _mapper = DependencyServiceLocator.Current.GetInstance<IEntityDataRepositoryMapper<TEntity, TRepository>>();
                }
                return _mapper;
            }
            set { _mapper = value; }
        }

        #region Repository members

        /// <summary>
        /// Adds the specified entity to the repository.
        /// </summary>
        /// <param name="entityObject">The entity object.</param>
        public virtual void Add(TEntity entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");

            TRepository repositoryEntity = Mapper.CreateRepositoryEntity();
            // Only Guid keys get an id assigned before mapping; other key types are left for the
            // store to assign.
            if (typeof(TKey) == typeof(Guid))
            {
                entityObject.IncreaseId();
            }

            // Mapping must follow IncreaseId so the new Guid is copied into the repository entity.
            Mapper.ToRepositoryEntity(entityObject, repositoryEntity);
            AddToRepository(repositoryEntity);
            // Runs after AddToRepository so an identity value produced by the store can be copied
            // back to the domain entity.
            Mapper.SetIdentityField(repositoryEntity, entityObject);
        }

        /// <summary>
        /// Saves the specified entity.
        /// </summary>
        /// <param name="entityObject">The entity object.</param>
        public virtual void Save(TEntity entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");

            // Save and Remove map into a freshly created repository entity, so the store has to
            // match it against stored entities by its own equality rules, not by reference to a
            // tracked object.
            TRepository repositoryEntity = Mapper.CreateRepositoryEntity();
            Mapper.ToRepositoryEntity(entityObject, repositoryEntity);
            SaveToRepository(repositoryEntity);
        }

        /// <summary>
        /// Deletes the specified entity from repository.
        /// </summary>
        /// <param name="entityObject">The entity object.</param>
        public virtual void Remove(TEntity entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");

            TRepository repositoryEntity = Mapper.CreateRepositoryEntity();
            Mapper.ToRepositoryEntity(entityObject, repositoryEntity);
            DeleteFromRepository(repositoryEntity);
        }

        /// <summary>
        /// Deletes the entity by specified key from repository.
        /// </summary>
        /// <param name="id">The entity key.</param>
        public virtual void Remove(TKey id)
        {
            DeleteFromRepository(id);
        }

        /// <summary>
        /// Finds the one by specified key.
        /// </summary>
        /// <param name="id">The entity key.</param>
        /// <returns></returns>
        public virtual TEntity FindOne(TKey id)
        {
            // Dynamic LINQ filter, so TEntity must expose a property named Id comparable with
            // TKey; FirstOrDefault returns null when nothing matches.
            return AsQueryable().Where("Id == @0", id).FirstOrDefault();
        }

        /// <summary>
        /// Finds the entity objects.
        /// </summary>
        /// <param name="expression">The search expression.</param>
        /// <returns></returns>
        public virtual TEntity FindOne(Expression<Func<TEntity, bool>> expression)
        {
            Guard.ArgumentNotNull(expression, "expression");

            // Returns only the first match, or null; further matches are ignored.
            return AsQueryable().Where(expression).FirstOrDefault();
        }

        /// <summary>
        /// Finds the one by a specified expression and a current projection.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="selectExpression">The select expression.</param>
        /// <returns></returns>
        public virtual TEntity FindOne(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Finds the one by a specified entity command.
        /// </summary>
        /// <param name="command">The entity command.</param>
        /// <returns></returns>
        public virtual TEntity FindOne(IEntityCommand<TEntity> command)
        {
            Guard.ArgumentNotNull(command, "command");
            return command.ExecuteOne();
        }

        /// <summary>
        /// Finds the entity objects.
        /// </summary>
        /// <param name="expression">The search expression.</param>
        /// <returns></returns>
        public virtual IQueryable<TEntity> Find(Expression<Func<TEntity, bool>> expression)
        {
            Guard.ArgumentNotNull(expression, "expression");

            // The query is deferred and runs each time the result is enumerated.
            return AsQueryable().Where(expression);
        }

        /// <summary>
        /// Finds the specified entity objects by a specified expression and a current projection.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="selectExpression">The select expression.</param>
        /// <returns></returns>
        public virtual IQueryable<TEntity> Find(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Finds entity objects by a specified entity command.
        /// </summary>
        /// <param name="command">The entity command.</param>
        /// <returns></returns>
        public virtual IQueryable<TEntity> Find(IEntityCommand<TEntity> command)
        {
            Guard.ArgumentNotNull(command, "command");
            return command.Execute();
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        public void Execute(IEntityCommand<TEntity> command)
        {
            Guard.ArgumentNotNull(command, "command");
            command.Execute();
        }

        /// <summary>
        /// Finds all entity objects.
        /// </summary>
        /// <returns></returns>
        public virtual IQueryable<TEntity> FindAll()
        {
            return AsQueryable();
        }

        /// <summary>
        /// Finds all entity based on a current projection.
        /// </summary>
        /// <param name="selectExpression"></param>
        /// <returns></returns>
        public virtual IQueryable<TEntity> FindAll(Expression<Func<TEntity, object>> selectExpression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// DataRepository cache settings
        /// </summary>
        public virtual DataRepositoryCacheOptions CacheOptions
        {
            // Repositories get full caching unless a subclass overrides this.
            get { return DataRepositoryCacheOptions.FullCache; }
        }

        #endregion
    }
}
