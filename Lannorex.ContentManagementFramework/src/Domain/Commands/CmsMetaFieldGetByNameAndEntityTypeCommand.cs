/*
 * Abstract command for looking up a meta field by name and field type, with a key built from those
 * two values.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsMetaFieldGetByNameAndEntityTypeCommand
        : BaseEntityParameterCommand<CmsEntityMetaField, CmsMetaFieldGetByNameCommandParameter>
    {
        public override string CacheKey
        {
            // Only the field name and field type enter the key; any other parameter value leaves
            // it unchanged.
            get { return string.Format("MetaFieldName_{0};MetaFieldType_{1}", CommandParameter.MetaFieldName, CommandParameter.MetaFieldType); }
        }

        public override string CommandName
        {
            get { return "CmsMetaFieldGetByNameCommand"; }
        }
    }
}
