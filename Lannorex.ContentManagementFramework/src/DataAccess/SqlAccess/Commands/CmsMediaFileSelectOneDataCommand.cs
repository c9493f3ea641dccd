/*
 * Fetches a single media file by id within a site and site group. It reads through the SQL unit of
 * work and mapper and keeps only the first mapped row.
 */
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Common.Locator;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
	internal class CmsMediaFileSelectOneDataCommand : CmsMediaFileSelectOneCommand
	{
		[ComVisible(false)]
		public override CmsMediaFile ExecuteOne()
		{
			CmsMediaFile result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsMediaFile>>();
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsMediaFile>;
			if (unitOfWork != null)
			{
                var dataMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsMediaFile, int>>();
                // The procedure receives SiteId, SiteGroupId and Id, so a file from another site
                // or group is not matched.
                var list = SqlUtility<CmsMediaFile, int>.ExecuteReader(unitOfWork.Connection,
                    unitOfWork.Transaction, "cms_sp_MediaFileSelectOne",
					new
					{
						CommandParameter.SiteId,
						CommandParameter.SiteGroupId,
						CommandParameter.Id
					}
				    , dataMapper);
				// If no rows match, FirstOrDefault gives null, and a null list also gives null;
				// with several rows only the first is kept.
				result = list != null ? list.FirstOrDefault() : null;
			}

			return result;
		}
	}
}
