/*
 * Validates a meta value as one link in a chain. When a create or update leaves the value empty or
 * whitespace and its field link is required, the result fails with the link's display label, or
 * with the meta field name when the label is empty. Otherwise it returns the result of the
 * successor set through SetSuccessor, or a default result when none is set.
 */
#region using...

using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.ValidationService;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Validation
{
	/// <summary>
	/// Checks a meta value before it is created or changed: a field its link marks as required
	/// must have a value.
	/// </summary>
	[ComVisible(false)]
	public class CmsEntityMetaValidationService : IEntityValidationService<CmsEntityMeta>
	{
		private IEntityValidationService<CmsEntityMeta> _successor;

		public ValidationResult Validate(CmsEntityMeta entityObject, ValidationActionType actionType)
		{
			Guard.ArgumentNotNull(entityObject, "entityObject");

			// Deletes skip the required check and go straight to the successor.
			if (actionType != ValidationActionType.Delete && string.IsNullOrWhiteSpace(entityObject.EntityMetaValue))
			{
				var link = entityObject.EntityMetaFieldLink;
				if (link != null && link.IsRequired)
				{
					return new ValidationResult
					{
						IsValid = false,
						ValidationMessage = string.Format("{0} is required", string.IsNullOrEmpty(link.DisplayLabel) ? entityObject.MetaFieldName : link.DisplayLabel)
					};
				}
			}

			return _successor != null ? _successor.Validate(entityObject, actionType) : new ValidationResult();
		}

		public void SetSuccessor(IEntityValidationService<CmsEntityMeta> validator)
		{
			_successor = validator;
		}
	}
}
