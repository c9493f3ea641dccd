/*
 * Abstract command that creates a meta field for an entity type, keyed by field name, field type
 * and entity type.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsEntityPropertyCreateCommand : BaseEntityParameterCommand<CmsEntityMetaField, CmsEntityPropertyCreateCommandParameter>
    {
        #region Overrides of ObjectCommandBase

        public override string CacheKey
        {
            // None of the three values is checked for null; string.Format renders a null one as an
            // empty segment, e.g. MetaFieldName_;...
            get { return string.Format("MetaFieldName_{0};MetaFieldType_{1};EntityType_{2}", 
                            CommandParameter.MetaFieldName,
                            CommandParameter.MetaFieldType,
                            CommandParameter.EntityType); }
        }

        public override string CommandName
        {
            get { return "CmsEntityPropertyCreateCommand"; }
        }

        #endregion

    }
}
