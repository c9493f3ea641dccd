/*
 * Fetches one media item by media id within a site and site group. It uses ExecuteMultiReader,
 * which returns the entity directly rather than a list.
 */
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
	internal class CmsMediaSelectOneDataCommand : CmsMediaSelectOneCommand
	{
		[ComVisible(false)]
		public override CmsMedia ExecuteOne()
		{
			CmsMedia result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsMedia>>();
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsMedia>;
			if (unitOfWork != null)
			{
                var dataMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsMedia, int>>();
                // ExecuteMultiReader builds one CmsMedia object, so no FirstOrDefault step is
                // needed as in the single-file command.
                result = SqlUtility<CmsMedia, int>.ExecuteMultiReader(unitOfWork.Connection,
                    unitOfWork.Transaction, "cms_sp_MediaSelectOne",
					new
					{
						CommandParameter.SiteId,
						CommandParameter.SiteGroupId,
						CommandParameter.MediaId
					}
				    , dataMapper);
			}

			// Null is returned when the unit of work is not SQL-backed, and also whenever
			// ExecuteMultiReader yields null.
			return result;
		}
	}
}
