/*
 * Loads the templates for a given SiteId and SiteGroupId through cms_sp_TemplateSelectAll. The
 * query runs on the connection and transaction of the current SQL unit of work, with the
 * CmsTemplate mapper taken from the service locator. An absent unit of work yields an empty
 * queryable, not null.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    // Код будет выполняться в UnitOfWork, если туда была добавлена данная команда.
    internal class CmsTemplateSelectAllDataCommand : CmsTemplateSelectAllCommand
    {
        public override IQueryable<CmsTemplate> Execute()
        {
            IEnumerable<CmsTemplate> list = null;
            // The as cast returns null when the factory hands back a non-SQL unit of work, and
            // then the stored procedure is never called.
            var sqlUnitOfWork = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsTemplate>>().Get(false) as SqlUnitOfWork<CmsTemplate>;
            if (sqlUnitOfWork != null)
            {
                // Both scoping values go to the procedure together. The anonymous type's member
                // names come from the CommandParameter properties.
                list = SqlUtility<CmsTemplate, int>.ExecuteReader(
                    sqlUnitOfWork.Connection,
                    sqlUnitOfWork.Transaction,
                    "cms_sp_TemplateSelectAll",
                    new
                    {
                        CommandParameter.SiteId,
                        CommandParameter.SiteGroupId
                    },
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsTemplate, int>>());
            }
            // A null list is replaced by an empty queryable so callers can enumerate without a
            // null check.
            return list != null ? list.AsQueryable() : (new List<CmsTemplate>()).AsQueryable();
        }
    }
}
