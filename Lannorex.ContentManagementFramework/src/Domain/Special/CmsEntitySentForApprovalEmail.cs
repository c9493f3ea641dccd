/*
 * Builds an approval-request email from a dynamic model: the constructor sets recipient, sender,
 * subject and template path, and Prepare supplies the UserName and Url template values from that
 * same model.
 */
using System.Collections.Generic;
using Lannorex.DomainFramework.Common;
using Lannorex.ContentManagementFramework.Domain.Bases;

using Lannorex.ContentManagementFramework.SystemFacade;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
    public class CmsEntitySentForApprovalEmail : BaseEmail<dynamic>
    {
        public CmsEntitySentForApprovalEmail(dynamic model)
        {
            Guard.ArgumentNotNull(model, "model");
            Model = model;
            // The string cast turns the dynamic value into a string array rather than a dynamic
            // one.
            To = new[] { (string)Model.UserEmail };
            From = CmsConfiguration.SystemSenderEmail;
            Subject = "An entity required your approval";
            TemplateUrl = "/admin/assets/templates/EntitySentForApproval.html";
        }

        public override void Prepare()
        {
            // A new dictionary on each call lets Prepare run repeatedly without Add throwing on
            // duplicate keys.
            ReplacementProperties = new Dictionary<string, string>();
            if (Model != null)
            {
                ReplacementProperties.Add("UserName", Model.UserName);
                ReplacementProperties.Add("Url", Model.Url);
            }
        }
    }
}
