/*
 * Abstract command that fixes the cache key and command name for fetching approved revisions of an
 * entity type, scoped by site group and site; subclasses supply the rest.
 */
#region

using System;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsEntityGetApprovedRevisionsCommand<TEntity>
        : BaseEntityParameterCommand<TEntity, CmsEntityWorkflowRevisionsCommandParameter>
            where TEntity : class, IEntityObject 
    {
        #region Overrides of ObjectCommandBase

        /// <summary>
        /// Simple type name without the namespace, read once per instance; for an entity class
        /// named Article it is "Article", which gives the name
        /// CmsArticleGetApprovedRevisionsCommand.
        /// </summary>
        private readonly string _typeParameter = typeof(TEntity).Name;

        public override string CacheKey
        {
            get {
                return string.Format("SiteGroup_{0};Site_{1};EntityTypeParameter_{2}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), _typeParameter);
            }
        }

        public override string CommandName
        {
            get { return String.Format("Cms{0}GetApprovedRevisionsCommand", _typeParameter); }
        }

        #endregion
    }
}
