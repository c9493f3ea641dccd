/*
 * Groups pages into one Int32-keyed entity object so a list of CmsPage can travel as a single
 * mapped item.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Domain;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess
{
    /// <summary>
    /// Контейнер страниц
    /// </summary>
    public class CmsPageContainer : Int32EntityObject
    {
        public IEnumerable<CmsPage> Pages { get; set; }
    }
}
