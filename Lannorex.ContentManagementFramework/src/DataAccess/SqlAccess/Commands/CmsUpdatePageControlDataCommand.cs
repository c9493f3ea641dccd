/*
 * Saves a page control by calling cms_sp_PageControlSave with the command's values and three fixed
 * values that label the row as page-control content. The call is a non-query on the connection and
 * transaction of the current SQL unit of work, and nothing is read back. Execute returns null in
 * every case, so callers get no IQueryable from it.
 */
using System.Linq;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    internal class CmsUpdatePageControlDataCommand : CmsUpdatePageControlCommand
    {
        public override IQueryable<CmsPageControl> Execute()
        {
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPageControl>>();
            // A failed cast means nothing is saved, and this method raises no error for it.
            var sqlUnitOfWork = unitOfWorkFactory.Get(false) as SqlUnitOfWork<CmsPageControl>;

            if (sqlUnitOfWork != null)
            {
                // EntityType, Type and StatusName are set here rather than taken from
                // CommandParameter. Every save through this command sends "Content",
                // CmsContentType.PageContentSystemContentType and "PageControl", whatever the
                // caller set. The other members keep the names of the CommandParameter properties
                // they come from.
                SqlUtility<CmsPageControl, int>.ExecuteNonQuery(
                    sqlUnitOfWork.Connection,
                    sqlUnitOfWork.Transaction,
                    "cms_sp_PageControlSave",
                    new
                    {
                        CommandParameter.Id,
                        CommandParameter.SiteGroupId,
                        CommandParameter.SiteId,
                        CommandParameter.SystemLanguageId,
                        CommandParameter.PageControlContentId,
                        CommandParameter.ModuleId,
                        CommandParameter.PageControlContent,
                        CommandParameter.PageControlViewValue,
                        CommandParameter.PageControlModelValue,
                        CommandParameter.LastUpdatedBy,
                        CommandParameter.DateLastUpdated,
                        EntityType = "Content",
                        Type = CmsContentType.PageContentSystemContentType,
                        StatusName = "PageControl",
                        CommandParameter.PageControlOrder,
                        CommandParameter.AdminCaption
                    },
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPageControl, int>>());
            }

            // Returns null even after a successful save, so callers must not enumerate the result.
            return null;
        }
    }
}
