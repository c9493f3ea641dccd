using System;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.BizFacade
{
    /// <summary>
    /// Stamps who created or last changed an entity, and when.
    /// </summary>
    public static class TrackingEntityObjectMediator
    {
        /// <summary>
        /// A new object gets the context user and the current time as its creator; an existing one
        /// gets them as its last update.
        /// </summary>
        public static void TrackEntity(ITrackingEntityObject entity)
        {
            Guard.ArgumentNotNull(entity, "entity");

            int userId = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextUser.Id;
            DateTime now = DateTime.Now;
            if (entity.IsNew)
            {
                entity.CreatedBy = userId;
                entity.DateCreated = now;
            }
            else
            {
                entity.LastUpdatedBy = userId;
                entity.DateLastUpdated = now;
            }
        }
    }
}
