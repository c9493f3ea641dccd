/*
 * Inserts media content through a stored procedure in the current SQL unit of work. It resolves
 * the factory and data mapper from the service locator and passes them to ExecuteNonQuery. Execute
 * always returns null.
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
	internal class CmsMediaContentCreateDataCommand : CmsMediaContentCreateCommand
	{
		[ComVisible(false)]
		public override IQueryable<CmsMediaContent> Execute()
		{
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsMediaContent>>();
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsMediaContent>;
			if (unitOfWork != null)
			{
                var dataMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsMediaContent, int>>();
                // The whole CommandParameter object is passed here, not an anonymous object
                // listing chosen properties as the sibling commands do.
                SqlUtility<CmsMediaContent, int>.ExecuteNonQuery(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_MediaContentAddMany",
					 CommandParameter, dataMapper);                
			}

			// The result is null whether or not the insert ran, including when the unit of work is
			// not SQL-backed, so the return value says nothing about the outcome.
			return null;
		}
	}
}
