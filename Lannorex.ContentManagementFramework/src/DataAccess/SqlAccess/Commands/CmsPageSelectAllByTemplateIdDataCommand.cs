/*
 * Lists the pages tied to one template by running cms_sp_PageSelectAllByTemplateId with TemplateId
 * as its only parameter. Unlike the other page select commands here, this one is public and sends
 * no SiteId or SiteGroupId.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CmsPageSelectAllByTemplateIdDataCommand : CmsPageSelectAllByTemplateIdCommand        
    {
        public override IQueryable<CmsPage> Execute()
        {
            IEnumerable<CmsPage> result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();

                // ExecuteReader maps each row straight into a CmsPage through the mapper, with no
                // container step as in the revision commands.
                result = SqlUtility<CmsPage, int>.ExecuteReader(unitOfWork.Connection, unitOfWork.Transaction, 
                    "cms_sp_PageSelectAllByTemplateId",
                    new
                    {
                        TemplateId = CommandParameter.TemplateId
                    }, mapper);
            }

            // When there is no SQL unit of work or the reader returns null, an empty queryable is
            // returned in place of null.
            return (result != null) ? result.AsQueryable() : (new List<CmsPage>()).AsQueryable();
        }
    }
}
