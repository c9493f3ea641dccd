/*
 * Deletes a content type by its Id through a stored procedure run on the current SQL unit of
 * work's connection and transaction.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда удаления типа контента (на базе базы данных)
    /// </summary>
    internal class CmsContentTypeDeleteDataCommand : CmsContentTypeDeleteCommand
    {
        public override IQueryable<CmsContentType> Execute()
        {
            IUnitOfWorkFactory<CmsContentType> uowf
                = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsContentType>>();

            SqlUnitOfWork<CmsContentType> uow = uowf.Get() as SqlUnitOfWork<CmsContentType>;
            if (uow != null)
            {
                ISqlEntityDataMapper<CmsContentType, int> mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsContentType, int>>();

                // The last argument is false here and the returned value is ignored; the
                // user-creation command passes true and keeps the result as the new Id.
                SqlUtility<CmsContentType, int>.ExecuteNonQuery(
                    uow.Connection,
                    uow.Transaction,
                    "cms_sp_ContentTypeDelete",
                    new { Id },
                    mapper,
                    false);
            }

            // Execute returns null instead of a query result, so callers must not enumerate it.
            return null;
        }

    }
}
