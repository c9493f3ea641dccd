/*
 * Abstract command that fixes the cache key and command name for fetching draft revisions of an
 * entity type within a site group and site.
 */
#region

using System;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsEntityGetDraftRevisionsCommand<TEntity>
        : BaseEntityParameterCommand<TEntity, CmsEntityWorkflowRevisionsCommandParameter>
            where TEntity : class, IEntityObject
    {
        #region Overrides of ObjectCommandBase

        private readonly string _typeParameter = typeof(TEntity).Name;

        public override string CacheKey
        {
            get
            {
                // The key has exactly the approved-revisions command's format, so the two commands
                // differ only by CommandName; unset ids print as their type's default.
                return string.Format("SiteGroup_{0};Site_{1};EntityTypeParameter_{2}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), _typeParameter);
            }
        }

        public override string CommandName
        {
            get { return String.Format("Cms{0}GetDraftRevisionsCommand", _typeParameter); }
        }

        #endregion
    }
}
