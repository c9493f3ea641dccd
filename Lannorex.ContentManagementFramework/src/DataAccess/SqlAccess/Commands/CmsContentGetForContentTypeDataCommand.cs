/*
 * Returns one view (page) of the content of a content type within a site and site group, together
 * with a total count across all views. Both reads use the same unit of work, procedure and mapper.
 * The first call passes the requested view number and size, and the second sets both to zero; the
 * number of rows from the second call becomes TotalCount.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using System;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда вычисления списка контента типа постранично (на базе базы данных)
    /// </summary>
    internal class CmsContentGetForContentTypeDataCommand : CmsContentGetForContentTypeCommand
    {
        public override CmsContentContainer ExecuteOne()
        {
            CmsContentContainer result = null;

            IUnitOfWorkFactory<CmsContentContainer> uowf
                = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsContentContainer>>();

            SqlUnitOfWork<CmsContentContainer> uow = uowf.Get() as SqlUnitOfWork<CmsContentContainer>;
            if (uow != null)
            {
                ISqlEntityDataMapper<CmsContent, int> mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsContent, int>>();

                // ToList materialises the requested page before the count query is issued on the
                // same connection and transaction.
                var records = SqlUtility<CmsContent, int>.ExecuteReader(
                                uow.Connection,
                                uow.Transaction,
                                "cms_sp_Content_Select_For_ContentType",
                                new
                                    {
                                        CommandParameter.SiteGroupId,
                                        CommandParameter.SiteId,
                                        CommandParameter.Id,
                                        CommandParameter.CurrentView,
                                        CommandParameter.TotalOnTheView
                                    },
                                mapper)
                              .ToList();

                // records comes from ToList, so this check always passes. An empty page gives a
                // container with no contents. TotalCount is the number of items of the type on
                // every view: the procedure with no view size returns them all.
                if (records != null)
                {
                    // Count() reads and maps every row of the unpaged call just to count them, so
                    // its cost grows with the size of the whole type rather than the size of the
                    // page.
                    result = new CmsContentContainer
                                 {
                                     Contents = records.ToList(),
                                     TotalCount = SqlUtility<CmsContent, int>.ExecuteReader(uow.Connection, uow.Transaction, "cms_sp_Content_Select_For_ContentType",
                                         new { CommandParameter.SiteGroupId, CommandParameter.SiteId, CommandParameter.Id, CurrentView = 0, TotalOnTheView = 0 },
                                         mapper).Count()
                                 };
                }
            }

            // Null when the unit of work is not a SqlUnitOfWork.
            return result;
        }
    }
}
