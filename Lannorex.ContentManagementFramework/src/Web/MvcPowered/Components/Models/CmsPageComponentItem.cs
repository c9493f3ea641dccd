using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered.Components.Models
{
	/// <summary>
	/// Модель компонента "Список страниц"
	/// </summary>
	[ComVisible(false)]
	[Serializable]
	public class CmsPageComponentItem
	{
		/// <summary>
		/// Id страницы.
		/// </summary>
		public int PageId { get; set; }

		/// <summary>
		/// Название страницы.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Url страницы.
		/// </summary>
		public string Url { get; set; }

		/// <summary>
		/// Это - последняя версия страницы в ветви ?
		/// </summary>
		public bool IsLatest { get; set; }

		/// <summary>
		/// Это - текущая страница ?
		/// </summary>
		public bool IsCurrent { get; set; }

		/// <summary>
		/// Выводится ли страница в меню ?
		/// </summary>
		public bool IsVisible { get; set; }

		/// <summary>
		/// Является ли страница редиректом с открытием в новом окне.
		/// </summary>
		public bool IsOpenInNewWindow { get; set; }

		/// <summary>
		/// Уровень вложенности страницы.
		/// </summary>
		public int Level { get; set; }

		/// <summary>
		/// Id публичной страницы (для реализации навигации в публичном режиме в визуальном редакторе).
		/// </summary>
		public int PublicPageId { get; set; }

		/// <summary>
		/// Тип страницы
		/// </summary>
		public CmsPageBehaviourTypeKind PageBehaviourType { get; set; }

		/// <summary>
		/// Есть ли вложенные элементы ?
		/// </summary>
		public virtual bool HasChildren { get { return ChildPages != null && ChildPages.Any(); } }

		/// <summary>
		/// Вложенные страницы.
		/// </summary>
		public IEnumerable<CmsPageComponentItem> ChildPages { get; set; }

		/// <summary>
		/// Конструктор для сериализации.
		/// </summary>
		public CmsPageComponentItem()
		{
			
		}

		/// <summary>
		/// Конструктор для создания модели по модели страницы.
		/// </summary>
		/// <param name="page"></param>
		public CmsPageComponentItem(CmsPage page)
		{
			// The check runs before any property is set, so a null page never yields a half-filled
			// item.
			Guard.ArgumentNotNull(page, "page");

			// Only page data is copied here. IsLatest, IsCurrent, IsVisible and ChildPages keep
			// their defaults (false, false, false, null), so HasChildren stays false until the
			// caller assigns ChildPages.
			PageId = page.Id;
			Title = page.PageName;
			// The URL is computed once, when the item is built. Later changes to the page are not
			// reflected in this item.
			Url = CmsUrlManager.GetUrlByPage(page);
			Level = page.PageLevel;
			PublicPageId = page.PublicPageId;
			PageBehaviourType = page.BehaviourPageType;

			// RedirectSetting is read only for redirect pages. For every other page type,
			// IsOpenInNewWindow stays false.
			if (page.BehaviourPageType == CmsPageBehaviourTypeKind.Redirect)
			{
				IsOpenInNewWindow = page.RedirectSetting.OpenInNewWindow;
			}
		}
	}
}
