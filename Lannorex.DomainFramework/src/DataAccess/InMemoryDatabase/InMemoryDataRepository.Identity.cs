using System;
using System.Linq;
using Lannorex.DomainFramework.Common;

namespace Lannorex.DomainFramework.DataAccess.InMemoryDatabase
{
    partial class InMemoryDataRepository<TEntity, TKey>
    {
        /// <summary>
        /// Adds the specified entity. Keys other than Guid are numbered after the largest stored key,
        /// as an identity column would do.
        /// </summary>
        /// <param name="repositoryEntity">The entity.</param>
        protected override void AddToRepository(TEntity repositoryEntity)
        {
            Guard.ArgumentNotNull(repositoryEntity, "repositoryEntity");

            if (typeof(TKey) != typeof(Guid))
            {
                repositoryEntity.Id = _database.Select(p => p.Id).DefaultIfEmpty().Max();
                repositoryEntity.IncreaseId();
            }

            _database.Add(repositoryEntity);
        }
    }
}
