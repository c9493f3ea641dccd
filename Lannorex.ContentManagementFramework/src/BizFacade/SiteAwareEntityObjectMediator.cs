using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.BizFacade
{
    /// <summary>
    /// Places an entity or a command parameter relative to the context site.
    /// </summary>
    public static class SiteAwareEntityObjectMediator
    {
        /// <summary>
        /// Binds the object to the context site and its site group.
        /// </summary>
        public static void SetSiteEntity(ISiteAwareEntityObject entity)
        {
            SetSiteEntityByCategory(entity, SiteAwareCategory.Site);
        }

        /// <summary>
        /// Binds the object to the context site (Site), to its site group only (SiteGroup) or to
        /// no site at all (AllSiteGroups); NotDefined leaves the object as it is.
        /// </summary>
        public static void SetSiteEntityByCategory(ISiteAwareEntityObject entity, SiteAwareCategory category)
        {
            Guard.ArgumentNotNull(entity, "entity");

            switch (category)
            {
                case SiteAwareCategory.Site:
                    CmsSite site = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextSite;
                    entity.SiteGroupId = site.SiteGroupId;
                    entity.SiteId = site.Id;
                    break;
                case SiteAwareCategory.SiteGroup:
                    entity.SiteGroupId = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextSite.SiteGroupId;
                    entity.SiteId = null;
                    break;
                case SiteAwareCategory.AllSiteGroups:
                    entity.SiteGroupId = null;
                    entity.SiteId = null;
                    break;
            }
        }
    }
}
