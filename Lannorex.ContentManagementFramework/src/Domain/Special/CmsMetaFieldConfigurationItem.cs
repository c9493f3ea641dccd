/*
 * Configuration item with a fixed title, description and admin management URL for the common meta
 * fields screen.
 */
using System;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	[Serializable]
	public class CmsMetaFieldConfigurationItem:CmsConfigurationItem
	{
		public CmsMetaFieldConfigurationItem()
		{
			Title = "Common meta fields";
			Description = "MetaFields management";
			ManagementUrl = "/admin/cmsmetafield";
		}
	}
}
