#region using...

using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис контента
	/// </summary>
	[ComVisible(false)]
	public class CmsContentService : CmsSiteBusinessService<CmsContent>
	{
		/// <summary>
		/// Сервис контейнеров с контентом
		/// </summary>
		private CmsContentContainerService _contentContainerService;

		/// <summary>
		/// The container service is created on first access and reused for the lifetime of this
		/// service; subclasses may override to supply another instance.
		/// </summary>
		protected virtual CmsContentContainerService ContentContainerService
		{
			get
			{
				// Not synchronized, so two threads hitting this at once can each create a
				// container service; only one ends up kept.
				if (_contentContainerService == null)
				{
					_contentContainerService = new CmsContentContainerService();
				}
				return _contentContainerService;
			}
		}

		/// <summary>
		/// Получить контент по типу данных в виде его контейнера
		/// </summary>
		/// <param name="contentType">Тип, по которому будет производиться выборка</param>
		/// <param name="currentView">Отображаемая страница</param>
		/// <param name="viewCapacity">Количество элементов</param>
		/// <returns></returns>
		[ComVisible(false)]
		public virtual CmsContentContainer FindForContentType(CmsContentType contentType, int currentView, int viewCapacity)
		{
			// Checked here because dereferencing Id on a null type would otherwise throw a
			// NullReferenceException instead of a named argument error.
			Guard.ArgumentNotNull(contentType, "contentType");
			return ContentContainerService.FindForContentType(contentType.Id, currentView, viewCapacity);
		}

		/// <summary>
		/// Получить контент по типу данных в виде его контейнера
		/// </summary>
		/// <param name="contentTypeId">Идентификатор типа, по которому будет производиться выборка</param>
		/// <param name="currentView">Отображаемая страница</param>
		/// <param name="viewCapacity">Количество элементов</param>
		/// <returns></returns>
		[ComVisible(false)]
		public virtual CmsContentContainer FindForContentType(int contentTypeId, int currentView, int viewCapacity)
		{
			// No validation of the paging values; they are passed through unchanged to the
			// container service.
			return ContentContainerService.FindForContentType(contentTypeId, currentView, viewCapacity);
		}
	}
}
