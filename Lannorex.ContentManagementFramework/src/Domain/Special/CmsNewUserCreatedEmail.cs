/*
 * Builds the email sent to a newly created CMS user. The constructor sets recipient, sender,
 * subject and HTML template path from the user, and Prepare fills the name-value pairs used for
 * replacement.
 */
using System;
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
    public class CmsNewUserCreatedEmail : BaseEmail<CmsUser>
    {
        public CmsNewUserCreatedEmail( CmsUser user )
        {
            // Fails fast on a null user, because every field set below reads from it.
            Guard.ArgumentNotNull(user, "user");

            Model = user;

            To = new[]{user.UserEmail};
            From = CmsConfiguration.SystemSenderEmail;
            Subject = "Your cms account has been created";
            TemplateUrl = "/admin/assets/templates/newusercreated.html";
        }

        public override void Prepare()
        {
            // A new dictionary is made on each call, so calling Prepare twice does not raise
            // duplicate-key errors from Add. With no Model, the dictionary stays empty.
            ReplacementProperties = new Dictionary<string, string>();
            if ( Model!=null )
            {
                ReplacementProperties.Add( "UserName", Model.UserName );
                ReplacementProperties.Add( "UserEmail", Model.UserEmail );
                ReplacementProperties.Add( "LoginName", Model.LoginName );
                ReplacementProperties.Add( "PlainPassword", Model.PlainPassword );
                ReplacementProperties.Add( "DateCreated", DateTime.Now.ToString( "dd/MM/yyyy hh:mm:ss" ) );
            }
        }
    }
}
