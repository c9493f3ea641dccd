/*
 * Abstract command for updating a revision of an Int32-keyed entity; the key comes from parameter
 * values, the name from the generic argument.
 */
#region

using System;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsEntityRevisionUpdateCommand<TEntity>
        : BaseEntityParameterCommand<TEntity, CmsEntityRevisionUpdateCommandParameter> 
            where TEntity : class, IEntityObject<Int32>
    {
        #region Overrides of ObjectCommandBase

        private readonly string _typeParameter = typeof(TEntity).Name;

        public override string CacheKey
        {
            get
            {
                // The key uses the parameter's EntityTypeParameter, not _typeParameter, so
                // commands for different TEntity with equal parameter values give the same key.
                return string.Format("EntityId_{0};EntityType_{1}", CommandParameter.EntityId, CommandParameter.EntityTypeParameter);
            }
        }

        public override string CommandName
        {
            get { return string.Format("Cms{0}CmsEntityRevisionUpdateCommand", _typeParameter); }
        }

        #endregion
    }
}
