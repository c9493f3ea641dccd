namespace Lannorex.ContentManagementFramework.Domain.Special
{
	using System;
	using System.Runtime.InteropServices;

	[Serializable]
    [ComVisible(false)]
    public class CmsDashboardConfigurationItem: CmsConfigurationItem
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="CmsDashboardConfigurationItem"/> class.
        /// </summary>
        public CmsDashboardConfigurationItem()
		{
			// Every new instance starts with these fixed values, and the title and description use
			// the same text.
			this.Title = "Dashboard management";
			this.Description = "Dashboard management";
			// This is a relative site path, not an absolute URL.
			this.ManagementUrl = "/admin/cmsdashboardmanagement";
		}
	}
}
