/*
 * Abstract search command over entities deriving from Int32EntityObject, keyed by entity type,
 * query text, admin-area flag, site group and site.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsEntitySearchCommand<TEntity>
        : BaseEntityParameterCommand<TEntity, CmsEntitySearchCommandParameter>
            where TEntity : Int32EntityObject, new()
    {

        public override string CacheKey
        {
            // Values are joined by underscores with no escaping, so the query text sits between
            // the type name and the flag exactly as entered.
            get { return string.Format("CmsEntitySearchCommand_{0}_{1}_{2}_{3}_{4}", typeof(TEntity).Name, CommandParameter.SearchQuery, CommandParameter.IsInAdministrationArea, CommandParameter.SiteGroupId, CommandParameter.SiteId); }
        }


        public override string CommandName
        {
            get { return "CmsEntitySearchCommand"; }
        }

    }
}
