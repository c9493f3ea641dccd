/*
 * Moves a page control up or down through a stored procedure in the current SQL unit of work. It
 * sends the control id and a direction flag and always returns null.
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
	internal class CmsPageControlMoveDataCommand : CmsPageControlMoveCommand
	{
		[ComVisible(false)]
		public override IQueryable<CmsPageControl> Execute()
		{
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPageControl>>();
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsPageControl>;
			if (unitOfWork != null)
			{
                var dataMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPageControl, int>>();

                // Only PageControlId and IsMoveUp are sent; the procedure itself must locate the
                // neighbouring control to swap with.
                SqlUtility<CmsPageControl, int>.ExecuteNonQuery(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_PageControlMove",
                    new
                    {
                        CommandParameter.PageControlId,
                        CommandParameter.IsMoveUp
                    }
                    , dataMapper);
			}

			// Null is returned after the move and also when the unit of work is not SQL-backed, so
			// the outcome cannot be read from the result.
			return null;
		}
	}
}
