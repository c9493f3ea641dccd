using System;

namespace Lannorex.ContentManagementFramework.Web.Etc
{
	/// <summary>
	/// Defines supported types of browser.
	/// </summary>
	[Flags]
	public enum BrowserType
	{
		/// <summary>
		/// Desktop browser. Matches any browser, except mobile.
		/// </summary>
		Desktop = 0,

		/// <summary>
		/// Each member is a whole value; Desktop is the zero value.
		/// </summary>
		Mobile = 1,
		IE = 2,
		Firefox = 3,
		Opera = 4,
		Chrome = 5,
		Safari = 6,
		Iphone = 7,
		Ipad = 8,
		Android = 9,
		Blackberry = 10
	}
}
