using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The media folders to choose from, and the folder chosen.
	/// </summary>
	public class CmsAdminMediaModel
	{
		public IList<CmsMedia> Media { get; private set; }

		public int? SelectedMediaId { get; private set; }

		public CmsAdminMediaModel(IList<CmsMedia> media, int? selectedMediaId)
		{
			Media = media ?? new List<CmsMedia>();
			SelectedMediaId = selectedMediaId;
		}
	}
}
