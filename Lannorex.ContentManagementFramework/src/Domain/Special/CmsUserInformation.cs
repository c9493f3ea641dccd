using System;
using System.Collections.Generic;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// A user with the groups he belongs to.
	/// </summary>
	[Serializable]
	public class CmsUserInformation : Int32EntityObject
	{
		public CmsUser LoggedInUser { get; set; }

		public IEnumerable<CmsUserGroup> LoggedInUserGroups { get; set; }

		/// <summary>
		/// True when the user gets a generated (initial) password.
		/// </summary>
		public bool IsInitial { get; set; }

		/// <summary>
		/// Number of all users matching a paged list query.
		/// </summary>
		public int TotalCount { get; set; }

		public override string TypeParameter
		{
			get { return "UserInformation"; }
		}
	}
}
