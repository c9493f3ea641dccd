using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.Administration.Attributes;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Special;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The user form: the user's fields, password choices, groups and meta values.
	/// </summary>
	public class CmsUserContainer
	{
		public int Id { get; set; }

		public string LoginName { get; set; }

		[GlobalizedRequired("Please enter e-mail", "cms_Users")]
		public string UserEmail { get; set; }

		public string Firstname { get; set; }

		public string Lastname { get; set; }

		public string Locale { get; set; }

		public bool IsEnabled { get; set; }

		public SiteAwareCategory SiteCategory { get; set; }

		public string NewPassword { get; set; }

		public string ReNewPassword { get; set; }

		public bool IsChangePassword { get; set; }

		public bool IsAutoGeneratePassword { get; set; }

		/// <summary>
		/// Whether the current user may set this user's password.
		/// </summary>
		public bool IsCanSetPassword { get; set; }

		public bool IsSendEmail { get; set; }

		/// <summary>
		/// Ids of the groups to add the user to.
		/// </summary>
		public IEnumerable<int> SelectedUserGroups { get; set; }

		/// <summary>
		/// Ids of the groups to take the user out of.
		/// </summary>
		public IEnumerable<int> AvailableUserGroups { get; set; }

		public IEnumerable<CmsSystemLanguage> AvailableLanguages { get; set; }

		public IList<CmsEntityMetaModel> Metas { get; set; }

		public CmsEntityMetaInformation EntityMetaInformation { get; set; }

		public CmsUserContainer()
		{
			IsEnabled = true;
		}

		public CmsUserContainer(CmsUser user)
		{
			Id = user.Id;
			LoginName = user.LoginName;
			UserEmail = user.UserEmail;
			Firstname = user.Firstname;
			Lastname = user.Lastname;
			Locale = user.Locale;
			IsEnabled = user.IsEnabled;
			EntityMetaInformation = user.EntityMetaInformation;
			if (EntityMetaInformation != null && EntityMetaInformation.Metas != null)
			{
				Metas = EntityMetaInformation.Metas.Select(p => new CmsEntityMetaModel
				{
					Name = p.MetaFieldName,
					Type = p.MetaFieldType,
					Value = p.EntityMetaValue
				}).ToList();
			}
		}
	}
}
