/*
 * Wraps a set of annotations in one Int32-keyed entity, the shape the annotation read command asks
 * the multi-reader to fill.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Domain;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess
{
    /// <summary>
    /// Контейнер аннотаций сущности
    /// </summary>
    public class CmsEntityAnnotationContainer : Int32EntityObject
    {
        public IEnumerable<CmsEntityAnnotation> Annotations { get; set; }
    }
}
