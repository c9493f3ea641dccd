#region using...

using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис модели метаполя
	/// </summary>
	[ComVisible(false)]
	public class CmsEntityMetaFieldService : BaseBusinessService<CmsEntityMetaField, int>
	{
		/// <summary>
		/// Производит выборку метаполя по инвариантному имени метаполя
		/// и привязанной сущности
		/// </summary>
		/// <param name="metaFieldName">Имя метаполя</param>
		/// <param name="metaFieldType">Инвариантный тип сущности, для которой выполняется выборка</param>
		/// <returns></returns>
		[ComVisible(false)]
		public CmsEntityMetaField FindByName(string metaFieldName, string metaFieldType)
		{
			// Lookup needs both the field name and the entity type, since the same name can belong
			// to different entity types.
			var command = DependencyServiceLocator.Current.GetInstance<
				CmsMetaFieldGetByNameAndEntityTypeCommand>();
			var parameter = new CmsMetaFieldGetByNameCommandParameter
			                	{
			                		MetaFieldName = metaFieldName,
									MetaFieldType = metaFieldType,
			                	};
			command.ConfigureCommand(parameter);
			// Returns one field matching name and type; what comes back when none matches is left
			// to FindOne.
			var metaField = FindOne(command);
			return metaField;
		}
	}
}
