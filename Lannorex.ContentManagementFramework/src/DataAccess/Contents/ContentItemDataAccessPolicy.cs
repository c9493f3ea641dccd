/*
 * Wires the data-access services for one content item entity type into the dependency locator: a
 * unit-of-work factory bound to a connection string, a deep data mapper, and a mixed repository.
 * Every content item type is given the connection string resolved for CmsContent.
 */
using System.Data.SqlClient;
using Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.DataAccess.Contents
{
    /// <summary>
    /// Поставщик политики доступа к контенту.
    /// </summary>
    public static class ContentItemDataAccessPolicy
    {
        /// <summary>
        /// Регистрирует возможности доступа к данным контентных элементов через репозитории данных.
        /// </summary>
        /// <typeparam name="TEntity">Тип сущности.</typeparam>
        public static void Register<TEntity>() where TEntity : class, IContentItem, IEntityObject<int>, new()
        {
            var dependencyLocator = DependencyServiceLocator.Current;

            // The lookup uses CmsContent rather than TEntity, so a string registered for TEntity
            // itself is not used here. With no registration at all, the default SQL connection
            // string applies.
            var connectionString = CmsDataRepositoryConfiguration.DefineConnectionString(typeof(CmsContent));
            dependencyLocator.Register<IUnitOfWorkFactory<TEntity>>(
                SqlEntityDataRepositoryConfiguration<TEntity, int>.CreateUnitOfWorkFactory(connectionString));

            dependencyLocator.Register<ISqlEntityDataMapper<TEntity, int>>(new CmsBaseSqlEntityDeepDataMapper<TEntity, int>());

            var dataRepository = SqlEntityDataRepositoryConfiguration<TEntity, int>.CreateMixedRepository();
            dependencyLocator.Register<IEntityDataRepository<TEntity, int>>(dataRepository);
        }
    }
}
