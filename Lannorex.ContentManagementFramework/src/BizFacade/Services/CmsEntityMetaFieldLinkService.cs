#region using...

using System.Collections.Generic;
using System.Linq;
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
	/// Сопоставление между метаполем и типом сущности системы
	/// </summary>
	[ComVisible(false)]
	public class CmsEntityMetaFieldLinkService : BaseBusinessService<CmsEntityMetaFieldLink, int>
	{
		/// <summary>
		/// Рассчитать порядок следования для нового сопоставления
		/// </summary>
		/// <param name="e">Событие для получения списка сопоставлений и модели метаполя</param>
		protected override void OnCreating(EntityPreEventArgs<CmsEntityMetaFieldLink, int> e)
		{
			base.OnCreating(e);
			// A link to a brand-new field saves the field first so its generated Id can be stored
			// on the link before the link is inserted.
			if (e.Entity.EntityMetaField.IsNew)
			{
				new BusinessServiceFacade<CmsEntityMetaField, int>().Add(e.Entity.EntityMetaField);
				e.Entity.EntityMetaFieldId = e.Entity.EntityMetaField.Id;
			}
			// The new link goes to the end: e.g. existing orders 1, 2, 5 give 6; with no links for
			// the type it starts at 1.
			var repo = FindForEntityType(e.Entity.EntityTypeParameter).ToList();
			if (repo.Any())
			{
				e.Entity.MetaFieldOrder = repo.Max(p => p.MetaFieldOrder) + 1;
			}
			else
			{
				e.Entity.MetaFieldOrder = 1;
			}
		}

		/// <summary>
		/// При обновлении модели сопоставления, обновить и модель метаполя
		/// </summary>
		/// <param name="e">Событие для получения обновленной модели метаполя</param>
		protected override void OnUpdated(EntityEventArgs<CmsEntityMetaFieldLink, int> e)
		{
			base.OnUpdated(e);
			// Saving the link also saves its attached field, so edits to the field travel with the
			// link update.
			new BusinessServiceFacade<CmsEntityMetaField, int>().Save(e.Entity.EntityMetaField);
		}


		/// <summary>
		/// Переместить сопоставление на позицию выше
		/// </summary>
		/// <param name="id">Идентификатор сопоставления</param>
		/// <returns></returns>
		[ComVisible(false)]
		public CmsEntityMetaFieldLink MoveUp(int id)
		{
			return MoveToPosition(id, -1);
		}

		/// <summary>
		/// Переместить сопоставление на позицию ниже
		/// </summary>
		/// <param name="id">Идентификатор сопоставления</param>
		/// <returns></returns>
		[ComVisible(false)]
		public CmsEntityMetaFieldLink MoveDown(int id)
		{
			return MoveToPosition(id, 1);
		}

		/// <summary>
		/// Получить список сопоставлений по типу сопоставляемой сущности
		/// </summary>
		/// <param name="entityType">Параметр типа сопоставляемой сущности</param>
		/// <returns>Список сопоставлений</returns>
		[ComVisible(false)]
		public IEnumerable<CmsEntityMetaFieldLink> FindForEntityType(string entityType)
		{
			var command = DependencyServiceLocator.Current.GetInstance<CmsEntityMetaFieldLinkForTypeCommand>();
			command.EntityType = entityType;
			// Only the first and last links get their flags set; the list order from the command
			// is taken as the display order.
			var returnCollection = Find(command).ToList();
			if(returnCollection.Count > 0)
			{
				returnCollection.First().IsFirst = true;
				returnCollection.Last().IsLast = true;
			}
			return returnCollection;
		}

		/// <summary>
		/// Swaps the order value of the link with its neighbour shift positions away, e.g. shift -1
		/// on orders 1, 2, 3 for the second link gives 2, 1, 3.
		/// </summary>
		private CmsEntityMetaFieldLink MoveToPosition(int id, int shift)
		{
			var entity = FindOne(id);
			var repo = FindForEntityType(entity.EntityTypeParameter).ToList();
			for (var i = 0; i < repo.Count; i++)
			{
				var newIndex = i + shift;
				// The first or last link moved past the edge is left unchanged, and the loop only
				// acts on the link with the given id.
				if (newIndex < 0 || newIndex > repo.Count - 1 || repo[i].Id != id)
				{
					continue;
				}

				var orderTemp = repo[i].MetaFieldOrder;
				repo[i].MetaFieldOrder = repo[newIndex].MetaFieldOrder;
				repo[newIndex].MetaFieldOrder = orderTemp;
				// Both links are saved because each took the other's order value.
				Save(repo[i]);
				Save(repo[newIndex]);
				break;
			}
			// The entity returned is the copy loaded before the swap, so its MetaFieldOrder still
			// holds the old value.
			return entity;
		}
	}
}
