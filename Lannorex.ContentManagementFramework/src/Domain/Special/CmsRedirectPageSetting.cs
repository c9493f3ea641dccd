using System;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// Настройки страницы для её редиректа
	/// </summary>
	[Serializable()]
	public class CmsRedirectPageSetting
	{
		/// <summary>
		/// Тип редиректа (дефолтная настройка редиректа для клиентского приложения)
		/// </summary>
		public PageRedirectKind Type { get; set; }

		public string UrlToRedirect { get; set; }

		/// <summary>
		/// Null means no target page id is set.
		/// </summary>
		public int? PublicPageIdToRedirect { get; set; }

		/// <summary>
		/// Открывать ли редиректную страницу в отдельном окне браузера (если поддерживается клиентским приложением)
		/// </summary>
		public bool OpenInNewWindow { get; set; }

		/// <summary>
		/// Возвращает сериализованное состояние объекта в виде XML 
		/// </summary>
		/// <returns>Строка с XML-описанием объекта</returns>
		public override string ToString()
		{
			// ToString returns the StoreMe result instead of a display label, so any formatting or
			// logging of this object emits its serialized state.
			return this.StoreMe();
		}
	}
}
