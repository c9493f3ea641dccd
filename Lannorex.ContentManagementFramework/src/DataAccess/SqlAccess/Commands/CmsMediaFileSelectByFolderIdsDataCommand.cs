/*
 * Loads the media files that belong to a set of folder ids. It resolves the unit-of-work factory
 * and mapper from the service locator and runs a reader procedure on the unit of work's connection
 * and transaction. The mapped rows are returned as a queryable.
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
	[ComVisible(false)]
	public class CmsMediaFileSelectByFolderIdsDataCommand : CmsMediaFileSelectByFolderIdsCommand
	{
		[ComVisible(false)]
		public override IQueryable<CmsMediaFile> Execute()
		{
			IEnumerable<CmsMediaFile> result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsMediaFile>>();
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsMediaFile>;
			if (unitOfWork != null)
			{
                var dataMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsMediaFile, int>>();
                // Only CommandParameter.Ids reaches the procedure, so no site or site-group filter
                // is applied here.
                result = SqlUtility<CmsMediaFile, int>.ExecuteReader(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_MediaFileSelectByFolderIds",
					new
					{
						CommandParameter.Ids
					}
					, dataMapper);
			}

			// A non-SQL unit of work or a null reader result gives an empty queryable, never null.
			return result != null ? result.AsQueryable() : new List<CmsMediaFile>().AsQueryable();
		}
	}
}
