/*
 * Lists the modules for one site and site group. It runs a reader procedure through the SQL unit
 * of work and mapper from the service locator and returns the rows as a queryable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
	internal class CmsModuleSelectAllDataCommand : CmsModuleSelectAllCommand
	{
		[ComVisible(false)]
		public override IQueryable<CmsModule> Execute()
		{
			IEnumerable<CmsModule> result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsModule>>();
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsModule>;
			if (unitOfWork != null)
			{
                var dataMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsModule, int>>();
                // SiteId and SiteGroupId are the only filters passed to the procedure.
                result = SqlUtility<CmsModule, int>.ExecuteReader(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_ModuleSelectAll",
					new
					{
						CommandParameter.SiteId,
						CommandParameter.SiteGroupId
					}
					, dataMapper);
			}

			// An empty queryable replaces a null or skipped result, so Execute never returns null.
			return result != null ? result.AsQueryable() : new List<CmsModule>().AsQueryable();
		}
	}
}
