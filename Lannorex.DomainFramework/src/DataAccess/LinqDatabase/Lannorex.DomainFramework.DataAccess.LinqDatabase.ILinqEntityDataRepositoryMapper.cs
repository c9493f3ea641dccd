/*
 * Extends the entity-to-database mapper contract for LINQ to SQL with a query parameter string and
 * access to entities through a DataContext.
 */
using System.Linq;
using System.Linq.Expressions;
using Lannorex.DomainFramework.Domain;
using System.Data.Linq;

namespace Lannorex.DomainFramework.DataAccess.LinqDatabase
{
    public interface ILinqEntityDataRepositoryMapper<TEntity, TRepository> : IEntityDataRepositoryMapper<TEntity, TRepository>
        where TEntity : class, IEntityObject
        where TRepository : class
    {
        string QueryParameter { get; }

        /// <summary>
        /// Entities come back as a query over the given DataContext.
        /// </summary>
        IQueryable<TEntity> AsQueryable(DataContext context);
    }
}
