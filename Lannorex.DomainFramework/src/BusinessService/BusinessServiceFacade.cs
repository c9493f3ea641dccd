/*
 * Generic pass-through service for one entity type: each public member forwards its arguments and
 * result unchanged to an inner IEntityBusinessService. That inner service is chosen on first use
 * from DependencyServiceLocator.Current and then kept. If the locator has a registration or a
 * default service for the interface, the locator's instance is used; otherwise a new
 * DefaultBusinessService is built. Because the choice is cached per facade instance, later locator
 * changes don't affect an existing facade.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// Доступ к бизнес-сервису сущностей типа <typeparamref name="TEntity"/>: сервис,
    /// зарегистрированный в локаторе, иначе сервис по умолчанию.
    /// </summary>
    public class BusinessServiceFacade<TEntity, TKey> : IEntityBusinessService<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Null until the Service getter first runs, and assigned only there.
        /// </summary>
        private IEntityBusinessService<TEntity, TKey> _service;

        /// <summary>
        /// Бизнес-сервис, которому передаются вызовы.
        /// </summary>
        protected IEntityBusinessService<TEntity, TKey> Service
        {
            get
            {
                // Resolved once per facade, and every later call reuses the cached instance.
                if (_service == null)
                {
                    var locator = DependencyServiceLocator.Current;
                    // Either a direct registration or a default service is enough to ask the
                    // locator. Example: with neither registered, both checks are false and a
                    // DefaultBusinessService<TEntity, TKey> is built directly, without the
                    // locator.
                    _service = locator.IsRegistered<IEntityBusinessService<TEntity, TKey>>() || locator.IsDefaultServiceRegistered<IEntityBusinessService<TEntity, TKey>>()
                        ? locator.GetInstance<IEntityBusinessService<TEntity, TKey>>()
                        : new DefaultBusinessService<TEntity, TKey>();
                }
                return _service;
            }
        }

        /// <summary>
        /// Each member goes through Service, so whichever call comes first triggers resolution.
        /// </summary>
        public void Add(TEntity entityObject)
        {
            Service.Add(entityObject);
        }

        public void Save(TEntity entityObject)
        {
            Service.Save(entityObject);
        }

        public void Remove(TEntity entityObject)
        {
            Service.Remove(entityObject);
        }

        public void Remove(TKey id)
        {
            Service.Remove(id);
        }

        public TEntity FindOne(TKey id)
        {
            return Service.FindOne(id);
        }

        public TEntity FindOne(Expression<Func<TEntity, bool>> expression)
        {
            return Service.FindOne(expression);
        }

        /// <summary>
        /// The select expression is passed on as-is, and how it limits what is loaded is up to the
        /// inner service.
        /// </summary>
        public TEntity FindOne(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
        {
            return Service.FindOne(expression, selectExpression);
        }

        public TEntity FindOne(IEntityCommand<TEntity> command)
        {
            return Service.FindOne(command);
        }

        public IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> expression)
        {
            return Service.Find(expression);
        }

        public IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
        {
            return Service.Find(expression, selectExpression);
        }

        public IEnumerable<TEntity> Find(IEntityCommand<TEntity> command)
        {
            return Service.Find(command);
        }

        public IEnumerable<TEntity> FindAll()
        {
            return Service.FindAll();
        }

        public IEnumerable<TEntity> FindAll(Expression<Func<TEntity, object>> selectExpression)
        {
            return Service.FindAll(selectExpression);
        }

        public void Execute(IEntityCommand<TEntity> command)
        {
            Service.Execute(command);
        }
    }
}
