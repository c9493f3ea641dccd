/*
 * Serializable holder that exposes one array of configuration items through Items, with no copying
 * or validation.
 */
namespace Lannorex.ContentManagementFramework.Domain.Special
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Контейнер элементов конфигурации
	/// </summary>
	[Serializable]
    [ComVisible(false)]
	public class CmsConfigurationItemContainer
	{
		/// <summary>
		/// Информация о значениях
		/// </summary>
		private CmsConfigurationItem[] values;


		/// <summary>
		/// Get and set share one array reference, so changes to its elements are seen by every
		/// holder of that array.
		/// </summary>
		[ComVisible(false)]
		public CmsConfigurationItem[] Items
		{
			[ComVisible(false)]
			get { return this.values; }
			[ComVisible(false)]
			set { this.values = value; }
		}
	}
}
