using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// An action on several media contents of one folder. Each MediaContent item is
	/// "contentId:linkedFileName".
	/// </summary>
	public class CmsAdminMediaActionModel
	{
		public int Id { get; set; }

		public string Action { get; set; }

		public IList<string> MediaContent { get; set; }

		public CmsAdminMediaActionModel()
		{
			MediaContent = new List<string>();
		}
	}
}
