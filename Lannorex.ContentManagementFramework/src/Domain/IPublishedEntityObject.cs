using System;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Entity that is shown on the site only while published.
	/// </summary>
	public interface IPublishedEntityObject
	{
		/// <summary>
		/// Start of publication; null means from creation.
		/// </summary>
		DateTime? PublishStartDate { get; set; }

		/// <summary>
		/// End of publication; null means no end.
		/// </summary>
		DateTime? PublishEndDate { get; set; }

		/// <summary>
		/// Publication flag.
		/// </summary>
		bool IsPublished { get; set; }
	}
}
