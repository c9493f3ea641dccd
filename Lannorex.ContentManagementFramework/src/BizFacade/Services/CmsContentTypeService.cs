#region using...

using System.Runtime.InteropServices;
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.BusinessService;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис типа контента
	/// </summary>
	[ComVisible(false)]
	public class CmsContentTypeService : CmsSiteBusinessService<CmsContentType>
	{
		/// <summary>
		/// Получить все несистемные типы контента
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public IEnumerable<CmsContentType> FindAllNonSystem()
		{
			// Only types whose IsSystemType flag is false are returned.
			return Find(p => !p.IsSystemType);
		}

		/// <summary>
		/// Получить все системные типы контента
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public IEnumerable<CmsContentType> SelectAllSystem()
		{
			return Find(p => p.IsSystemType);
		}

		/// <summary>
		/// Удалить тип контента
		/// </summary>
		/// <param name="entityObject">Объект, который будет удален</param>
		[ComVisible(false)]
		public override void Remove(CmsContentType entityObject)
		{
			// Deleting by object delegates to the id overload, so both paths run the same delete
			// command; a null object throws when Id is read.
			Remove(entityObject.Id);
		}

		/// <summary>
		/// Удалить тип контента
		/// </summary>
		/// <param name="id">Идентификатор типа</param>
		[ComVisible(false)]
		public override void Remove(int id)
		{
			// Deletion goes through a dedicated command rather than the base removal, so whatever
			// that command does for dependent records applies to both overloads.
			var command = DependencyServiceLocator.Current.GetInstance<CmsContentTypeDeleteCommand>();
			command.Id = id;
			Execute(command);
		}
	}
}
