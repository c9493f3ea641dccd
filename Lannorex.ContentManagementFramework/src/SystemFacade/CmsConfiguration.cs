using System.Configuration;
using System.Globalization;

namespace Lannorex.ContentManagementFramework.SystemFacade
{
	/// <summary>
	/// Settings of the CMS, read from the application settings ("CMS::" keys) on each access.
	/// </summary>
	public static class CmsConfiguration
	{
		/// <summary>
		/// Virtual path of the folder uploaded media files are stored in ("CMS::AssetUploadPath",
		/// default "~/Upload").
		/// </summary>
		public static string AssetUploadPath
		{
			get { return ConfigurationManager.AppSettings["CMS::AssetUploadPath"] ?? "~/Upload"; }
		}

		/// <summary>
		/// Sender address of the system's e-mails ("CMS::SystemSenderEmail").
		/// </summary>
		public static string SystemSenderEmail
		{
			get { return ConfigurationManager.AppSettings["CMS::SystemSenderEmail"]; }
		}

		/// <summary>
		/// True when page changes go through the approval workflow ("CMS::IsWorkflowEnabled",
		/// default false).
		/// </summary>
		public static bool IsWorkflowEnabled
		{
			get
			{
				bool value;
				return bool.TryParse(ConfigurationManager.AppSettings["CMS::IsWorkflowEnabled"], out value) && value;
			}
		}

		/// <summary>
		/// JPEG quality (0-100) of resized images ("CMS::ResizerImageQuality", default 90).
		/// </summary>
		public static long ResizerImageQuality
		{
			get
			{
				long value;
				return long.TryParse(ConfigurationManager.AppSettings["CMS::ResizerImageQuality"], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 90;
			}
		}

		/// <summary>
		/// Id of the site the front end shows ("CMS::SiteId"; 0 when not set).
		/// </summary>
		public static int SiteId
		{
			get
			{
				int value;
				return int.TryParse(ConfigurationManager.AppSettings["CMS::SiteId"], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
			}
		}
	}
}
