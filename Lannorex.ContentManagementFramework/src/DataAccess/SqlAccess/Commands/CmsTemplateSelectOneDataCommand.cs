/*
 * Loads one template by TemplateId within a site and site group through cms_sp_TemplateSelectOne.
 * It uses a multi-result read on the current SQL unit of work and the locator's CmsTemplate
 * mapper.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Загружает один шаблон.
    /// </summary>
    internal class CmsTemplateSelectOneDataCommand : CmsTemplateSelectOneCommand
    {
        public override CmsTemplate ExecuteOne()
        {
            CmsTemplate result = null;

            // If the unit of work is not a SqlUnitOfWork, the cast gives null and result stays
            // null.
            var sqlUnitOfWork = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsTemplate>>().Get(false) as SqlUnitOfWork<CmsTemplate>;
            if (sqlUnitOfWork != null)
            {
                // This command uses ExecuteMultiReader, while the template list command uses
                // ExecuteReader with the same mapper type.
                result = SqlUtility<CmsTemplate, int>.ExecuteMultiReader(
                    sqlUnitOfWork.Connection,
                    sqlUnitOfWork.Transaction,
                    "cms_sp_TemplateSelectOne",
                    new
                    {
                        CommandParameter.TemplateId,
                        CommandParameter.SiteId,
                        CommandParameter.SiteGroupId
                    },
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsTemplate, int>>());
            }

            // Null when no SQL unit of work was found, otherwise whatever ExecuteMultiReader
            // returned.
            return result;
        }
    }
}
