/*
 * Builds the in-memory repository pieces for one entity and key type pair. CreateRepository
 * registers a stub unit-of-work factory as the locator's default for the entity only when none is
 * registered yet. It then returns a new InMemoryDataRepository. CreateMapper supplies the mapper
 * that the repository registers as a default on first access of its Mapper property.
 */
using System.Diagnostics.CodeAnalysis;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.InMemoryDatabase
{
    /// <summary>
    /// Configuration of an InMemoryEntityDataRepository. 
    /// </summary>
    /// <typeparam name="TEntity">The Type of entities to work with in the data repository.</typeparam>
    /// <typeparam name="TKey">The Type of the key of the entiy.</typeparam>
    public static class InMemoryDataRepositoryConfiguration<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : System.IComparable<TKey>, System.IEquatable<TKey>
    {
        /// <summary>
        /// Creates the data repository.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This is convenient way to call it")]
        public static IEntityDataRepository<TEntity, TKey> CreateRepository()
        {
            // Checking first keeps any factory already registered for this entity, including one
            // from an earlier call.
            if(!DependencyServiceLocator.Current.IsDefaultServiceRegistered<IUnitOfWorkFactory<TEntity>>())
            {
                DependencyServiceLocator.Current.SetDefaultService(CreateUnitOfWorkFactory());
            }

            // Each instance has its own private list, so entities added through one repository are
            // not visible through another.
            return new InMemoryDataRepository<TEntity, TKey>();
        }

        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This is convenient way to call it")]
        internal static IEntityDataRepositoryMapper<TEntity, TEntity> CreateMapper()
        {
            return new InMemoryDataRepositoryMapper<TEntity, TKey>();
        }

        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This is convenient way to call it")]
        internal static IUnitOfWorkFactory<TEntity> CreateUnitOfWorkFactory()
        {
            return new StubUnitOfWorkFactory<TEntity>();
        }
    }
}
