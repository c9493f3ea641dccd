using System;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.ContentManagementFramework.SystemFacade.Utilities;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Реализация сущности объекта, хранящего информацию о создании и изменении.
	/// </summary>
	/// <seealso cref="ITrackingEntityObject" />
	[Serializable]
	public abstract class CmsTrackingEntityObject : CmsComplexEntityObject, ITrackingEntityObject
	{
		/// <summary>
		/// Gets or sets идентификатор пользователя, создавшего сущность.
		/// </summary>
		/// <value>Идентификатор пользователя.</value>
		public int CreatedBy { get; set; }

		/// <summary>
		/// Gets or sets DateAndTime, соответствующая DateTime и времени создания сущности.
		/// </summary>
		/// <value>DateAndTime создания сущности.</value>
		public DateTime DateCreated { get; set; }

		/// <summary>
		/// Gets or sets the last updated by userID or null if not available.
		/// </summary>
		/// <value>The last updated by userID or null if not available.</value>
		public Int32? LastUpdatedBy { get; set; }

		/// <summary>
		/// Gets or sets the последняя DateAndTime изменения сущности.
		/// </summary>
		/// <value>The DateAndTime изменения сущности.</value>
		public DateTime? DateLastUpdated { get; set; }
	}
}
