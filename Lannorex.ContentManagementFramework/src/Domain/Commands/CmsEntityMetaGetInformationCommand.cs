/*
 * Abstract command for reading meta information about one entity, keyed by the entity type key and
 * the entity id.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsEntityMetaGetInformationCommand
        : BaseEntityParameterCommand<CmsEntityMetaInformation, CmsEntityMetaGetInformationCommandParameter>
    {
        #region Overrides of ObjectCommandBase

        public override string CacheKey
        {
            get { 
                // EntityTypeKey is printed as is, while a missing EntityId prints as its type's
                // default, so a null id and a default id share one key.
                return string.Format("EntityTypeKey_{0};EntityId_{1}", CommandParameter.EntityTypeKey, CommandParameter.EntityId.GetValueOrDefault());
            }
        }

        public override string CommandName
        {
            get { return "CmsEntityMetaGetInformationCommand"; }
        }

        #endregion
    }
}
