/*
 * Removes media files by a set of ids through a stored procedure in the current SQL unit of work.
 * It uses the service-locator factory and data mapper and returns nothing useful to the caller.
 */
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
	public class CmsMediaFileRemoveByIdsDataCommand : CmsMediaFileRemoveByIdsCommand
	{
		[ComVisible(false)]
		public override IQueryable<CmsMediaFile> Execute()
		{
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsMediaFile>>();
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsMediaFile>;
			if (unitOfWork != null)
			{
                var dataMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsMediaFile, int>>();

                // Only CommandParameter.Ids is sent; site and site group are not passed to this
                // procedure.
                SqlUtility<CmsMediaFile, int>.ExecuteNonQuery(unitOfWork.Connection,
                    unitOfWork.Transaction, "cms_sp_MediaFileRemoveByIds",
					new
					{
						CommandParameter.Ids
					}
                    , dataMapper);                
			}

			// Callers get null both after the delete and when the unit of work is not a
			// SqlUnitOfWork, so the two cases cannot be told apart.
			return null;
		}
	}
}
