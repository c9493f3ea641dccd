/*
 * Adds a control to a page through one stored procedure call in the current SQL unit of work. It
 * sends the control's placement, content, model and view values, module, creator and ordering from
 * CommandParameter. It also sends three fixed values and an extra flag to ExecuteNonQuery. Execute
 * always returns null.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using System.Linq;
using System.Runtime.InteropServices;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
	internal class CmsPageAddControlDataCommand : CmsPageAddControlCommand
	{
		[ComVisible(false)]
		public override IQueryable<CmsPageControl> Execute()
		{
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPageControl>>();
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsPageControl>;
			if (unitOfWork != null)
			{
                var dataMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPageControl, int>>();
				// Entity, PageContentContentType and EntityTypeTitle are fixed values, not taken
				// from CommandParameter, so every call sends the same three. The trailing true is
				// an extra argument to ExecuteNonQuery that the other commands here do not pass.
				// Renaming any anonymous property changes the parameter it is sent as.
				SqlUtility<CmsPageControl, int>.ExecuteNonQuery(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_PageAddPageControl",
                     new
					{
						CommandParameter.Id,
						CommandParameter.SiteGroupId,
						CommandParameter.SiteId,
                        CommandParameter.SystemLanguageId,
						CommandParameter.PageId,
						CommandParameter.TemplateRegionId,
						CommandParameter.PageControlContent,
						CommandParameter.PageControlTypeKey,
						CommandParameter.ContentId,
						CommandParameter.PageControlModelValue,
						CommandParameter.PageControlViewValue,
						CommandParameter.ModuleId,
						CommandParameter.CreatedBy,
						CommandParameter.DateCreated,
						Entity = "Content",
						PageContentContentType = CmsContentType.PageContentSystemContentType,
						EntityTypeTitle = "PageControl",
						CommandParameter.PageControlOrder,
						CommandParameter.AdminCaption
					}, dataMapper, true);                
			}

			// The return value is null whether or not the insert ran, so callers that need the new
			// control must read it back separately.
			return null;
		}
	}
}
