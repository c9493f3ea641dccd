using System;
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// E-mail that tells a user his account was changed; like the new user e-mail, it carries the
	/// new password when one was set.
	/// </summary>
	public class CmsUserUpdatedEmail : BaseEmail<CmsUser>
	{
		public CmsUserUpdatedEmail(CmsUser user)
		{
			Guard.ArgumentNotNull(user, "user");

			Model = user;

			To = new[] { user.UserEmail };
			From = CmsConfiguration.SystemSenderEmail;
			Subject = "Your cms account has been updated";
			TemplateUrl = "/admin/assets/templates/userupdated.html";
		}

		public override void Prepare()
		{
			ReplacementProperties = new Dictionary<string, string>();
			if (Model != null)
			{
				ReplacementProperties.Add("UserName", Model.UserName);
				ReplacementProperties.Add("UserEmail", Model.UserEmail);
				ReplacementProperties.Add("LoginName", Model.LoginName);
				ReplacementProperties.Add("PlainPassword", Model.PlainPassword);
				ReplacementProperties.Add("DateLastUpdated", DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss"));
			}
		}
	}
}
