/*
 * Looks up metafield information for a system entity by building a command parameter from that
 * entity and running the command through the base service's FindOne. An entity that is not yet
 * created sends a null EntityId, so the command receives only its type key.
 */
#region using...

using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис информации о метаполях и сопоставлениях
	/// </summary>
	[ComVisible(false)]
	public class CmsEntityMetaInformationService : BaseBusinessService<CmsEntityMetaInformation, int>
	{
		/// <summary>
		/// Получить информацию о метаполях для сущности
		/// </summary>
		/// <param name="entity">Сущность системы, для которой нужно провести выборку</param>
		/// <returns></returns>
		[ComVisible(false)]
		public virtual CmsEntityMetaInformation GetMetaForEntity(CmsComplexEntityObject entity)
		{
			// Null is rejected here, before IsCreated, Id or TypeParameter are read.
			Guard.ArgumentNotNull(entity, "entity");
			var command = DependencyServiceLocator.Current.GetInstance<CmsEntityMetaGetInformationCommand>();
			// EntityId is null while IsCreated is false; a created entity with Id 5 passes 5.
			var parameter = new CmsEntityMetaGetInformationCommandParameter()
			{
				EntityId = entity.IsCreated ? (int?)entity.Id : null,
				EntityTypeKey = entity.TypeParameter
			};
			// The parameter must be configured on the command before FindOne executes it.
			command.ConfigureCommand(parameter);
			return FindOne(command);
		}
	}
}
