#region using...

using System;
using System.Linq;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.ValidationService;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Validation
{
	/// <summary>
	/// Checks a page before it is created or changed: its address must not be taken by another page
	/// of the site (revisions of one page share its public id and may share the address).
	/// </summary>
	[ComVisible(false)]
	public class CmsPageValidationService : IEntityValidationService<CmsPage>
	{
		private IEntityValidationService<CmsPage> _successor;

		public ValidationResult Validate(CmsPage entityObject, ValidationActionType actionType)
		{
			Guard.ArgumentNotNull(entityObject, "entityObject");

			if (actionType != ValidationActionType.Delete && !string.IsNullOrEmpty(entityObject.PageUrl))
			{
				var taken = new CmsPageService().FindAll()
					.FirstOrDefault(p => p.PublicPageId != entityObject.PublicPageId
						&& p.Id != entityObject.Id
						&& string.Equals(p.PageUrl, entityObject.PageUrl, StringComparison.OrdinalIgnoreCase));
				if (taken != null)
				{
					return new ValidationResult
					{
						IsValid = false,
						ValidationMessage = string.Format("The url {0} is already used by the page {1}", entityObject.PageUrl, taken.PageName)
					};
				}
			}

			return _successor != null ? _successor.Validate(entityObject, actionType) : new ValidationResult();
		}

		public void SetSuccessor(IEntityValidationService<CmsPage> validator)
		{
			_successor = validator;
		}
	}
}
