using System;

namespace Lannorex.ContentManagementFramework.SystemFacade.Exceptions
{
	/// <summary>
	/// No site matches the current request.
	/// </summary>
	[Serializable]
	public class SiteNotDefinedException : Exception
	{
		public SiteNotDefinedException() : base("No site is defined for the current request.")
		{
		}
	}
}
