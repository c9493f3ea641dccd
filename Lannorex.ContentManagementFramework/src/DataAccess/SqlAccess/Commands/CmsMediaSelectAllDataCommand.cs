/*
 * Lists media for a site and site group, filtered by MIME type and a subfolder flag. It runs a
 * reader procedure through the SQL unit of work and mapper and returns the mapped rows as a
 * queryable.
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
	internal class CmsMediaSelectAllDataCommand : CmsMediaSelectAllCommand
	{
		[ComVisible(false)]
		public override IQueryable<CmsMedia> Execute()
		{
			IEnumerable<CmsMedia> result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsMedia>>();
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsMedia>;
			if (unitOfWork != null)
			{
                var dataMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsMedia, int>>();
                // Four values from CommandParameter are sent: SiteId, SiteGroupId, MimeType and
                // WithSubfolders; all of them shape which media come back.
                result = SqlUtility<CmsMedia, int>.ExecuteReader(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_MediaSelectAll",
					new
					{
						CommandParameter.SiteId,
						CommandParameter.SiteGroupId,
						CommandParameter.MimeType,
						CommandParameter.WithSubfolders
					}
					, dataMapper);
			}

			// An empty queryable stands in for a skipped call or null reader result, so callers
			// can enumerate without a null check.
			return result != null ? result.AsQueryable() : new List<CmsMedia>().AsQueryable();
		}
	}
}
