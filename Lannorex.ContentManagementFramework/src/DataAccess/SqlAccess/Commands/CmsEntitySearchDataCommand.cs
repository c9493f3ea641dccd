/*
 * Runs a search whose stored procedure depends on the entity type. It resolves a unit-of-work
 * factory and a data mapper for TEntity from the service locator. It then calls a procedure named
 * by joining StoredProcBaseName with the entity type's name. The search text, administration-area
 * flag, site group and site are passed from CommandParameter. The mapped rows come back as a
 * queryable.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.Common.Locator;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
	internal class CmsEntitySearchDataCommand<TEntity> : CmsEntitySearchCommand<TEntity> where TEntity : Int32EntityObject, new()
	{
	    public CmsEntitySearchDataCommand()
	    {
            // Execute reads this property at call time, so a caller may replace the prefix after
            // construction but before Execute.
            StoredProcBaseName = "cms_sp_EntitySearch";
	    }

		[ComVisible(false)]
		public string StoredProcBaseName { get; set; }

        [ComVisible(false)]
		public override IQueryable<TEntity> Execute()
		{
			IEnumerable<TEntity> result = null;
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<TEntity>>();
			// The as cast yields null when the factory's unit of work is not a SqlUnitOfWork; the
			// query is then skipped instead of throwing.
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<TEntity>;
			if (unitOfWork != null)
			{
                var dataMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<TEntity, int>>();
                // For a TEntity named CmsMedia, the procedure called is
                // cms_sp_EntitySearchCmsMedia, so each searchable type needs its own procedure.
                result = SqlUtility<TEntity, int>.ExecuteReader(unitOfWork.Connection, unitOfWork.Transaction, StoredProcBaseName + typeof(TEntity).Name,
					new
					{
						CommandParameter.SearchQuery,
                        CommandParameter.IsInAdministrationArea,
                        CommandParameter.SiteGroupId,
                        CommandParameter.SiteId
					}
					, dataMapper);
			}

			// A skipped call or a null reader result becomes an empty queryable, so Execute never
			// returns null.
			return result != null ? result.AsQueryable() : new List<TEntity>().AsQueryable();
		}
	}
}
