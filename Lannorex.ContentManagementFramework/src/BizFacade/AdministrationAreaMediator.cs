using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.BizFacade
{
    /// <summary>
    /// Tells a command parameter whether the request is for the administration area.
    /// </summary>
    public static class AdministrationAreaMediator
    {
        public static void SetAreaFlag(IManagedEntityObject entity)
        {
            Guard.ArgumentNotNull(entity, "entity");
            entity.IsInAdministrationArea = DependencyServiceLocator.Current.GetInstance<ICmsContext>().IsInAdministrationArea;
        }
    }
}
