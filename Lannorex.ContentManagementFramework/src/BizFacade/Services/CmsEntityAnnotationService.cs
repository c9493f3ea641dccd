#region using...

using System.Runtime.InteropServices;
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис модели заметок для объекта системы
	/// </summary>
	[ComVisible(false)]
	public class CmsEntityAnnotationService : CmsBusinessService<CmsEntityAnnotation>
	{
		/// <summary>
		/// Получить модель объекта по параметрам
		/// </summary>
		/// <param name="id">Идентификатор объекта</param>
		/// <param name="entityTypeParameter">Параметр типа объекта</param>
		/// <returns>Модель объекта</returns>
		[ComVisible(false)]
		public virtual IEnumerable<CmsEntityAnnotation> GetForEntity(
			int id, string entityTypeParameter)
		{
			// Unlike the save path, the type parameter is not checked here, so an empty value is
			// passed straight to the query.
			var command = DependencyServiceLocator.
			              Current.
			              GetInstance<CmsEntityAnnotationGetForEntityCommand>();
			var parameter = new CmsEntityAnnotationGetForEntityCommandParameter
			                	{
			                		EntityId = id,
			                		EntityTypeParameter = entityTypeParameter
			                	};
			command.ConfigureCommand(parameter);
			return Find(command);
		}

		/// <summary>
		/// Сохранить пометки для выбранного объекта
		/// </summary>
		/// <param name="entityId">Идентификатора объекта, для которого сохраняются пометки</param>
		/// <param name="entityTypeParameter">Параметр типа объекта</param>
		/// <param name="annotations">Пометки для объекта</param>
		/// <param name="annotationsForDelete">Список идентификаторов заметок к объекту, подлежащих удалению</param>
		/// <param name="commentsForDelete">Список идентификаторов комментариев к объекту, подлежащих удалению</param>
		[ComVisible(false)]
		public virtual void SaveForEntity(
			int entityId, string entityTypeParameter, IEnumerable<CmsEntityAnnotation> annotations, IEnumerable<int> annotationsForDelete = null, IEnumerable<int> commentsForDelete = null)
		{
			// The type parameter identifies which kind of record the notes belong to, so an empty
			// value is rejected before any command is built.
			Guard.ArgumentNotEmpty(entityTypeParameter, "entityTypeParameter");
			var command = DependencyServiceLocator.Current.
			              GetInstance<CmsEntityAnnotationSaveForEntityCommand>();
			// Both delete lists may be null when nothing is to be removed; the command receives
			// them as given.
			var parameter = new CmsEntityAnnotationSaveForEntityCommandParameter
			                	{
			                		EntityId = entityId,
			                		EntityTypeParameter = entityTypeParameter,
			                		Annotations = annotations,
			                		AnnotationsForDelete = annotationsForDelete,
			                		CommentsForDelete = commentsForDelete,
			                	};
			command.ConfigureCommand(parameter);

			// Tracking fills the creation author and date on the parameter; it must run before the
			// next two lines, which copy those values.
			TrackingEntityObjectMediator.TrackEntity(parameter);
			// Last-update fields are set equal to creation fields so that a save is recorded as
			// created and updated by the same user at the same moment.
			parameter.LastUpdatedBy = parameter.CreatedBy;
			parameter.DateLastUpdated = parameter.DateCreated;

			// Runs after ConfigureCommand and tracking; the command holds the same parameter
			// object, so the tracked values set above are what it sees.
			Execute(command);
		}
	}
}
