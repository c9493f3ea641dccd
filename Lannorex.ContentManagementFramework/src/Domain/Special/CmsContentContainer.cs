namespace Lannorex.ContentManagementFramework.Domain.Special
{
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Класс содержащий данные о страницах
	/// </summary>
	[ComVisible(false)]
	public class CmsContentContainer: CmsSiteEntityObject
	{
		/// <summary>
		/// Содержет информацию о страницах
		/// </summary>
		private IEnumerable<CmsContent> contents;

		/// <summary>
		/// Общее количество страниц
		/// </summary>
		private int totalCount;

		/// <summary>
		/// The sequence is kept as given, so it may be null or deferred.
		/// </summary>
		[ComVisible(false)]
		public IEnumerable<CmsContent> Contents
		{
			[ComVisible(false)]
			get { return this.contents; }
			[ComVisible(false)]
			set { this.contents = value; }
		}

		/// <summary>
		/// This is set on its own and is not checked against the number of items in Contents, so
		/// the two can differ.
		/// </summary>
		[ComVisible(false)]
		public int TotalCount
		{
			[ComVisible(false)]
			get { return this.totalCount; }
			[ComVisible(false)]
			set { this.totalCount = value; }
		}
	}
}
