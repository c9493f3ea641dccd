using System;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Tracking Entity interface.
	/// </summary>
	public interface ITrackingEntityObject
	{
		/// <summary>
		/// Gets a value indicating whether this instance is new by checking ID value.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is new; otherwise, <c>false</c>.
		/// </value>
		bool IsNew { get; }

		/// <summary>
		/// Gets or sets the created by.
		/// </summary>
		/// <value>
		/// The created by.
		/// </value>
		int CreatedBy { get; set; }

		/// <summary>
		/// Gets or sets the date created.
		/// </summary>
		/// <value>
		/// The date created.
		/// </value>
		DateTime DateCreated { get; set; }

		/// <summary>
		/// Gets or sets the last updated by.
		/// </summary>
		/// <value>
		/// The last updated by.
		/// </value>
		int? LastUpdatedBy { get; set; }

		/// <summary>
		/// Gets or sets the date last updated.
		/// </summary>
		/// <value>
		/// The date last updated.
		/// </value>
		DateTime? DateLastUpdated { get; set; }
	}
}
