using System.Runtime.InteropServices;
using System.Web;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// Колонка таблицы для работы с компонентами в режиме визуального редактирования.
	/// </summary>
	[ComVisible(false)]
	public class CmsGridColumn
	{
		#region Public properties

		/// <summary>
		/// Заголовок колонки.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Ширина колонки в пикселах.
		/// </summary>
		public int PixelWidth { get; set; }

		/// <summary>
		/// Дополнительные html-атрибуты (в том числе css).
		/// </summary>
		public object HtmlAttributes { get; set; }
		#endregion
	}
}
