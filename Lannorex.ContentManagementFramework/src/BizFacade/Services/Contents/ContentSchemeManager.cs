
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.ContentManagementFramework.SystemFacade.Contents;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents
{
	/// <summary>
	/// Менеджер для управления схемой контента
	/// </summary>
	public static class ContentSchemeManager
	{
		/// <summary>
		/// Изменить схему для заданного типа контента
		/// </summary>
		public static void ChangeSchemeForType(int contentTypeId)
		{
			// The builder comes from the service locator on every call, so whichever
			// IContentSchemeBuilder is registered decides how the scheme changes.
			var builder = DependencyServiceLocator.Current.GetInstance<IContentSchemeBuilder>();
			// Only the given content type's scheme is changed; other types keep theirs.
			builder.ChangeForContentType(contentTypeId);
		}
	}
}
