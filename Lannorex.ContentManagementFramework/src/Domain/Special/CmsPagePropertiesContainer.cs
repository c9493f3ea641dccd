using System;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// Named properties of a page, stored together in the page's "cmsPageProperty" meta field.
	/// </summary>
	[Serializable]
	public class CmsPagePropertiesContainer
	{
		public CmsPagePropertyItem[] Properties { get; set; }

		public override string ToString()
		{
			// The stored form of the container, as meta values are saved with ToString.
			return this.StoreMe();
		}
	}
}
