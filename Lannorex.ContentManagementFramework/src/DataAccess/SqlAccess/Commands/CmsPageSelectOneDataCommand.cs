/*
 * Loads a single page through cms_sp_PageSelectOne, using the multi-reader call to build one
 * CmsPage. Id, PublicPageId and PageKey are all sent together with the site, site group, language
 * and administration-area context, and the procedure decides which of them identify the page.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    internal class CmsPageSelectOneDataCommand : CmsPageSelectOneCommand
    {
        public override CmsPage ExecuteOne()
        {
            CmsPage result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // The cast gives null when the unit of work is not SQL-backed, which leaves result as
            // null.
            var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();

                // PageEntityType and PageControlType are fixed to Page and PageControl, the same
                // literals other commands here send as EntityType and ControlType.
                result = SqlUtility<CmsPage, int>.ExecuteMultiReader(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_PageSelectOne",
                           new
                                {
                                    Id = CommandParameter.Id, 
                                    PublicPageId = CommandParameter.PublicPageId, 
                                    SiteId = CommandParameter.SiteId, 
                                    SiteGroupId = CommandParameter.SiteGroupId, 
                                    SystemLanguageId = CommandParameter.SystemLanguageId, 
                                    PageEntityType = "Page",
                                    PageControlType = "PageControl",
                                    IsInAdministrationArea = CommandParameter.IsInAdministrationArea,
                                    PageKey = CommandParameter.PageKey
                                }, mapper);
            }

            // Unlike the list commands, this returns null rather than an empty value when there is
            // no SQL unit of work or the reader gives null, so callers must check for null.
            return result;
        }
    }
}
