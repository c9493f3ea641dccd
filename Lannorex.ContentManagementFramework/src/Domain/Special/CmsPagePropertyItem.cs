using System;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
namespace Lannorex.ContentManagementFramework.Domain.Special
{
/// <summary>
/// Объект для хранения состояния свойства страницы в сериализованном объекте
/// </summary>
	[Serializable()]
	public class CmsPagePropertyItem
	{
		/// <summary>
		/// Имя свойства
		/// </summary>
		public string PropertyName { get; set; }

		/// <summary>
		/// Значения свойства
		/// </summary>
		public string PropertyValue { get; set; }
	}
}
