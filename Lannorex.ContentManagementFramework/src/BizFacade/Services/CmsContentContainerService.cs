#region using...

using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис контент-контейнера
	/// </summary>
	[ComVisible(false)]
	public class CmsContentContainerService : CmsSiteBusinessService<CmsContentContainer>
	{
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
			// Null is rejected before reading Id, so callers get an argument error naming the
			// parameter.
			Guard.ArgumentNotNull(contentType, "contentType");
			return FindForContentType(contentType.Id, currentView, viewCapacity);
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
			// The command is resolved from the locator on every call, so each query configures its
			// own instance.
			var command = DependencyServiceLocator.Current.GetInstance<CmsContentGetForContentTypeCommand>();
			// TotalOnTheView is the page size and CurrentView the page to show, e.g. page 3 with
			// 20 per page.
			var parameters = new CmsContentGetForContentTypeCommandParameter()
			{
				Id = contentTypeId,
				CurrentView = currentView,
				TotalOnTheView = viewCapacity
			};
			// Stamps the current site onto the parameters before the command is configured, so the
			// query is limited to that site.
			SiteAwareEntityObjectMediator.SetSiteEntity(parameters);
			command.ConfigureCommand(parameters);
			// Returns a single container wrapping the page of content rather than a list of items.
			return FindOne(command);
		}
	}
}
