using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// Модель медиа-категории
	/// </summary>
	public class CmsMediaModel
	{
		/// <summary>
		/// Медиа-категория
		/// </summary>
		public CmsMedia CmsMedia { get; set; }
		
		/// <summary>
		/// Количество содержимого в категории
		/// </summary>
		public int TotalContentCount { get; set; }

		/// <summary>
		/// Список вложенных категорий
		/// </summary>
		public List<CmsMedia> SubFolders { get; set; }

		/// <summary>
		/// Список содержимого
		/// </summary>
		public List<CmsMediaContent> Contents { get; set; }
	}
}
