/*
 * Concrete command for selecting all pages that use one template, keyed only by the template id.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public class CmsPageSelectAllByTemplateIdCommand
        : BaseEntityParameterCommand<CmsPage, CmsPageSelectAllByTemplateIdCommandParameter>
    {
        #region Overrides of ObjectCommandBase

        public override string CacheKey
        {
            // For template 3 the key is TemplateId_3; other parameter values do not change it.
            get { return string.Format("TemplateId_{0}", CommandParameter.TemplateId); }
        }

        public override string CommandName
        {
            get { return "CmsPageSelectAllByTemplateIdCommand"; }
        }

        #endregion
    }
}
