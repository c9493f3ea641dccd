using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain.Special;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The media contents added to, or edited in, one media folder.
	/// </summary>
	public class CmsAdminMediaContentModel
	{
		public int Id { get; set; }

		public int MediaId { get; set; }

		public List<CmsAdminMediaContent> Contents { get; set; }
	}
}
