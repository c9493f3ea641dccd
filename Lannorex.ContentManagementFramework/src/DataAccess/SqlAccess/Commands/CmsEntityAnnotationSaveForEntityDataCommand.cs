/*
 * Saves a set of annotations for an entity in one stored-procedure call on the current SQL unit of
 * work, passing the whole command parameter to the procedure.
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
    /// Команда сохранения аннотаций сущности
    /// </summary>
    internal class CmsEntityAnnotationSaveForEntityDataCommand : CmsEntityAnnotationSaveForEntityCommand
    {
        public override IQueryable<CmsEntityAnnotation> Execute()
        {
            IUnitOfWorkFactory<CmsEntityAnnotation> uowf
               = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsEntityAnnotation>>();

            SqlUnitOfWork<CmsEntityAnnotation> uow = uowf.Get() as SqlUnitOfWork<CmsEntityAnnotation>;
            if (uow != null)
            {
                ISqlEntityDataMapper<CmsEntityAnnotation, int> mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsEntityAnnotation, int>>();

                // Nothing happens when the unit of work is not a SqlUnitOfWork; the save is then
                // skipped without an error.
                SqlUtility<CmsEntityAnnotation, int>.ExecuteNonQuery(
                    uow.Connection,
                    uow.Transaction,
                    "cms_sp_EntityAnnotationSaveMany",
                    CommandParameter,
                    mapper);
            }

            // Execute yields null on both paths, so the result carries no saved data.
            return null;
        }
    }
}
