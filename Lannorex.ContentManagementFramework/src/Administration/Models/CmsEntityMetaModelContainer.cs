using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// Класс - контейнер для моделей свойства
	/// </summary>
	public class CmsEntityMetaModelContainer
	{
		/// <summary>
		/// Список моделей-свойств
		/// </summary>
		public IList<CmsEntityMetaModel> Metas { get; set; }
	}
}
