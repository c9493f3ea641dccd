/*
 * Reads the annotations of one entity, identified by its id and type parameter, in one
 * stored-procedure call on the current SQL unit of work. The multi-reader maps the results into a
 * CmsEntityAnnotationContainer instead of single annotations, and the method then unwraps its
 * Annotations collection.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using System.Collections.Generic;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда вычисления аннотаций для сущности
    /// </summary>
    internal class CmsEntityAnnotationGetForEntityDataCommand : CmsEntityAnnotationGetForEntityCommand
    {
        public override IQueryable<CmsEntityAnnotation> Execute()
        {
            IEnumerable<CmsEntityAnnotation> result = null;


            IUnitOfWorkFactory<CmsEntityAnnotation> uowf
                = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsEntityAnnotation>>();

            SqlUnitOfWork<CmsEntityAnnotation> uow = uowf.Get() as SqlUnitOfWork<CmsEntityAnnotation>;
            if (uow != null)
            {
                // The mapper is resolved for the container type, not for CmsEntityAnnotation,
                // because the multi-reader produces one container object.
                ISqlEntityDataMapper<CmsEntityAnnotationContainer, int> mapper =
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsEntityAnnotationContainer, int>>();

                CmsEntityAnnotationContainer collections =
                    SqlUtility<CmsEntityAnnotationContainer, int>.ExecuteMultiReader(
                        uow.Connection,
                        uow.Transaction,
                        "cms_sp_AnnotationsSelectForEntity",
                        new { CommandParameter.EntityId, EntityType = CommandParameter.EntityTypeParameter },
                        mapper);

                if (collections != null)
                {
                    result = collections.Annotations;
                }
            }

            // A missing container and a null Annotations collection both end as an empty query
            // rather than null.
            return result != null ? result.AsQueryable() : new List<CmsEntityAnnotation>().AsQueryable();
        }
    }
}
