/*
 * Turns page-control requests into domain commands. Each method resolves a command from the
 * service locator, fills a parameter object, configures the command with it and passes it to the
 * inherited Execute. The four add methods share one add command and differ only in the type key
 * and the fields they copy. The add and save methods stamp tracking and site data on the parameter
 * before configuring the command; Move and ChangeTemplateRegions do not. Only Move wraps Execute
 * in an explicit transaction.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;
using CommonServiceLocator;

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	public class CmsPageControlService : CmsBusinessService<CmsPageControl>
	{
		/// <summary>
		/// Adds a Content-type control whose text is copied from control.PageControlContent. The
		/// workflow flag is inverted into both state flags: with isWorkflowEnabled false,
		/// IsLatestCompletedRevision and IsPublished are true, so the control is stored published;
		/// with it true, both are false.
		/// </summary>
		public virtual void AddPageContent(int pageId, CmsPageControl control, bool isWorkflowEnabled)
		{
			var command = ((IServiceLocator)DependencyServiceLocator.Current).GetInstance<CmsPageAddControlCommand>();
			var commandParameter = new CmsPageAddControlCommandParameter
										{
											PageId = pageId,
											TemplateRegionId = control.TemplateRegionId,
											PageControlContent = control.PageControlContent,
											PageControlTypeKey = (int)PageControlTypeKind.Content,
											IsLatestCompletedRevision = !isWorkflowEnabled,
											IsPublished = !isWorkflowEnabled,
											PageControlOrder = control.PageControlOrder,
											AdminCaption = control.AdminCaption
										};

			// Tracking and site stamping act on the fully initialized parameter and run before
			// ConfigureCommand, so the command receives the complete parameter.
			TrackingEntityObjectMediator.TrackEntity(commandParameter);
			SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);

			command.ConfigureCommand(commandParameter);
			Execute(command);
		}

		/// <summary>
		/// Unlike AddPageContent, this copies no content text and instead references existing
		/// content through ContentId, taken from control.PageControlContentId. This method is not
		/// virtual, so subclasses cannot override it.
		/// </summary>
		public void AddPageSnippet(int pageId, CmsPageControl control, bool isWorkflowEnabled)
		{
			var command = ((IServiceLocator)DependencyServiceLocator.Current).GetInstance<CmsPageAddControlCommand>();
			var commandParameter = new CmsPageAddControlCommandParameter
			{
				PageId = pageId,
				TemplateRegionId = control.TemplateRegionId,
				ContentId = control.PageControlContentId,
				PageControlTypeKey = (int)PageControlTypeKind.Snippet,
				IsLatestCompletedRevision = !isWorkflowEnabled,
				IsPublished = !isWorkflowEnabled,
				PageControlOrder = control.PageControlOrder,
				AdminCaption = control.AdminCaption
			};

			TrackingEntityObjectMediator.TrackEntity(commandParameter);
			SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);

			command.ConfigureCommand(commandParameter);
			Execute(command);
		}

		/// <summary>
		/// Takes raw values instead of a CmsPageControl, and the caller supplies the type key, so
		/// any PageControlTypeKind can be stored. No AdminCaption is set here.
		/// </summary>
		public virtual void AddPagePartialControl(int pageId, int templateRegionId, string viewValue,
					string modelValue, bool isWorkflowEnabled, int pageControlOrder, PageControlTypeKind type)
		{
			var command = ((IServiceLocator)DependencyServiceLocator.Current).GetInstance<CmsPageAddControlCommand>();
			var commandParameter = new CmsPageAddControlCommandParameter
			{
				PageId = pageId,
				TemplateRegionId = templateRegionId,
				PageControlTypeKey = (int)type,
				PageControlViewValue = viewValue,
				PageControlModelValue = modelValue,
				IsLatestCompletedRevision = !isWorkflowEnabled,
				IsPublished = !isWorkflowEnabled,
				PageControlOrder = pageControlOrder
			};

			TrackingEntityObjectMediator.TrackEntity(commandParameter);
			SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);

			command.ConfigureCommand(commandParameter);
			Execute(command);
		}

		/// <summary>
		/// Stores a ModulePart control linked to control.ModuleId, carrying the module's model
		/// value. Workflow handling is the same as in the other add methods.
		/// </summary>
		public virtual void AddModule(int pageId, CmsPageControl control, bool isWorkflowEnabled)
		{
			var command = ((IServiceLocator)DependencyServiceLocator.Current).GetInstance<CmsPageAddControlCommand>();
			var commandParameter = new CmsPageAddControlCommandParameter
									{
										PageId = pageId,
										TemplateRegionId = control.TemplateRegionId,
										PageControlTypeKey = (int)PageControlTypeKind.ModulePart,
										ModuleId = control.ModuleId,
										PageControlModelValue = control.PageControlModelValue,
										IsLatestCompletedRevision = !isWorkflowEnabled,
										IsPublished = !isWorkflowEnabled,
										PageControlOrder = control.PageControlOrder,
										AdminCaption = control.AdminCaption
									};

			TrackingEntityObjectMediator.TrackEntity(commandParameter);
			SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);

			command.ConfigureCommand(commandParameter);
			Execute(command);
		}

		public override void Save(CmsPageControl entityObject)
		{
			// Throws for a null entity before any command is resolved.
			Guard.ArgumentNotNull(entityObject, "entityObject");

			var command = ((IServiceLocator)DependencyServiceLocator.Current).GetInstance<CmsUpdatePageControlCommand>();
			// Only content, module, view, model, order and caption fields are sent with the Id.
			// TemplateRegionId, the type key and the published flags are not included, so saving
			// cannot move a control to another region or change its publish state.
			var commandParameter = new CmsUpdatePageControlCommandParameter
			{
				Id = entityObject.Id,
				PageControlContentId = entityObject.PageControlContentId,
				ModuleId = entityObject.ModuleId,
				PageControlContent = entityObject.PageControlContent,
				PageControlViewValue = entityObject.PageControlViewValue,
				PageControlModelValue = entityObject.PageControlModelValue,
				PageControlOrder = entityObject.PageControlOrder,
				AdminCaption = entityObject.AdminCaption,
			};

			TrackingEntityObjectMediator.TrackEntity(commandParameter);
			SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);

			command.ConfigureCommand(commandParameter);
			Execute(command);
		}

		public void Move(int pageControlId, bool isMoveUp)
		{
			var command = ((IServiceLocator)DependencyServiceLocator.Current).GetInstance<CmsPageControlMoveCommand>();
			var commandParameter = new CmsPageControlMoveCommandParameter
				{
					PageControlId = pageControlId,
					IsMoveUp = isMoveUp
				};

			// The command is configured outside the transaction; only its execution runs inside
			// it.
			command.ConfigureCommand(commandParameter);

			using (var trn = new BusinessServiceTransaction<CmsPageControl>())
			{
				// If Execute throws, Commit is skipped.
				Execute(command);
				trn.Commit();
			}
		}

		public void ChangeTemplateRegions(int previousPageId, int latestPageId)
		{
			// Passes only the two page ids; no tracking or site data is stamped on this parameter.
			var command = ((IServiceLocator)DependencyServiceLocator.Current).GetInstance<CmsPageControlsChangeTemplateRegionsCommand>();
			var commandParameter = new CmsPageControlsChangeTemplateRegionsCommandParameter
			{
				PreviousPageId = previousPageId,
				LatestPageId = latestPageId
			};

			command.ConfigureCommand(commandParameter);
			Execute(command);
		}
	}
}
