/*
 * Saves a page through cms_sp_PageSave inside the current SQL unit of work, then writes the
 * integer the call returns back into the page's Id.
 */
using System.Linq;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    internal class CmsPageSaveDataCommand : CmsPageSaveCommand        
    {
        public override IQueryable<CmsPage> Execute()
        {
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();

                // The page object itself is the parameter source, and the int returned by the call
                // with the trailing true argument is assigned to the page; for example, a returned
                // 42 sets Page.Id to 42.
                int id = SqlUtility<CmsPage, int>.ExecuteNonQuery(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_PageSave", CommandParameter.Page, mapper, true);   
                CommandParameter.Page.Id = id;
            }
            // Always returns null; the only visible outcome is the changed Page.Id, which stays as
            // it was when no SQL unit of work is available.
            return null;
        }
    }
}
