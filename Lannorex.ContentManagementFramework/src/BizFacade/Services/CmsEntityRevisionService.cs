/*
 * Base for services of revisionable content: subclasses supply the revision queries, and this
 * class drives the approval workflow through CmsWorkflowFacade. Each workflow method opens a
 * facade on the entity, performs Create, MakeTransition or Withdraw inside a using block, and
 * calls UpdateCurrentRevision only after the facade is disposed. The id-based entry points look
 * the entity up with FindOne and do nothing when it is missing. The explicit
 * ICmsEntityRevisionService members expose the typed finders as CmsRevisionableEntityObject
 * sequences, which CmsEntityRevisionServiceFacade uses to query every registered service.
 */
#region references

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.BizFacade.Workflow;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	[ComVisible(false)]
	public abstract partial class CmsEntityRevisionService<T> : CmsSiteBusinessService<T>,
		ICmsEntityRevisionService where T : CmsRevisionableEntityObject, new()
	{
		[ComVisible(false)]
		public abstract IEnumerable<T> FindAllRevisions(T currentEntity);

		/// <summary>
		/// The draft, active and approved finders can be called directly or through
		/// ICmsEntityRevisionService; siteAwareCategory defaults to Site here.
		/// </summary>
		[ComVisible(false)]
		public abstract IEnumerable<T> FindAllDraftRevisions(SiteAwareCategory siteAwareCategory = SiteAwareCategory.Site);

		[ComVisible(false)]
		public abstract IEnumerable<T> FindAllActiveRevisions(SiteAwareCategory siteAwareCategory = SiteAwareCategory.Site);

		[ComVisible(false)]
		public abstract IEnumerable<T> FindAllApprovedRevisions(SiteAwareCategory siteAwareCategory = SiteAwareCategory.Site);

		[ComVisible(false)]
		public abstract T GetCurrentRevision(int entityId);

		/// <summary>
		/// Инициирует запуск процесса согласования контента.
		/// </summary>
		[ComVisible(false)]
		public virtual void StartWorkflow(T entity, DateTime? approvalDeadlineDate, DateTime? reviewDeadlineDate)
		{
			// Takes the key of the first available transition, or 0 when there is none; 0 makes
			// the other overload create the workflow without moving it. This facade is disposed
			// before that overload opens its own.
			int transitionId;
			using (var facade = new CmsWorkflowFacade<T, int>(entity))
			{
				transitionId = facade.GetAvailableTransitions().Any() ? facade.GetAvailableTransitions().First().Key : 0;
			}
			StartWorkflow(entity, approvalDeadlineDate, reviewDeadlineDate, transitionId, string.Empty);
		}

		[ComVisible(false)]
		public virtual void StartWorkflow(T entity, DateTime? approvalDeadlineDate, DateTime? reviewDeadlineDate, int transitionId, string notes, int? assignedUserId = null)
		{
			Guard.ArgumentNotNull(entity, "entity");

			using (var facade = new CmsWorkflowFacade<T, int>(entity))
			{
				// The workflow is created first and only then moved; a transitionId of 0 or less
				// leaves it where Create put it.
				facade.Create(approvalDeadlineDate, reviewDeadlineDate);
				if (transitionId > 0)
				{
					facade.MakeTransition(transitionId, notes, assignedUserId);
				}
			}

			UpdateCurrentRevision(entity);
		}

		[ComVisible(false)]
		public virtual void ProcessWorkflow(T entity, string notes, int transitionId = 0, int? assignedUserId = null)
		{
			Guard.ArgumentNotNull(entity, "entity");

			using (var facade = new CmsWorkflowFacade<T, int>(entity))
			{
				if (transitionId > 0)
				{
					facade.MakeTransition(transitionId, notes, assignedUserId);
				}
			}

			// With transitionId 0 or less no transition is made, and UpdateCurrentRevision is
			// skipped as well.
			if (transitionId > 0)
			{
				UpdateCurrentRevision(entity);
			}
		}

		/// <summary>
		/// Инициирует запуск процесса согласования контента.
		/// </summary>
		[ComVisible(false)]
		public virtual void StartWorkflow(int entityId, DateTime? approvalDeadlineDate, DateTime? reviewDeadlineDate)
		{
			T entity = FindOne(entityId);
			// Skips entities that are missing or whose workflow is under way, so a second call never
			// moves it on; a rejected or withdrawn one (back at the initial state) is sent again.
			if (entity != null && (entity.Workflow == null || entity.Workflow.LatestWorkflowState == null
				|| entity.Workflow.LatestWorkflowState.WorkflowState == 0))
			{
				StartWorkflow(entity, approvalDeadlineDate, reviewDeadlineDate);
			}
		}

		/// <summary>
		/// Инициирует снятие контента с публикации.
		/// </summary>
		[ComVisible(false)]
		public virtual void Withdraw(int entityId)
		{
			T entity = FindOne(entityId);
			if (entity != null)
			{
				// An unknown id is ignored; otherwise the withdrawal happens inside the facade and
				// the current revision is refreshed after the facade is disposed.
				using (var facade = new CmsWorkflowFacade<T, int>(entity))
				{
					facade.Withdraw();
				}

				UpdateCurrentRevision(entity);
			}
		}

		/// <summary>
		/// Returning IEnumerable&lt;T&gt; as IEnumerable&lt;CmsRevisionableEntityObject&gt;
		/// compiles through covariance, because T is a class deriving from
		/// CmsRevisionableEntityObject.
		/// </summary>
		IEnumerable<CmsRevisionableEntityObject> ICmsEntityRevisionService.FindAllActiveRevisions(SiteAwareCategory siteAwareCategory)
		{
			return FindAllActiveRevisions(siteAwareCategory);
		}

		IEnumerable<CmsRevisionableEntityObject> ICmsEntityRevisionService.FindAllDraftRevisions(SiteAwareCategory siteAwareCategory)
		{
			return FindAllDraftRevisions(siteAwareCategory);
		}

		IEnumerable<CmsRevisionableEntityObject> ICmsEntityRevisionService.FindAllApprovedRevisions(SiteAwareCategory siteAwareCategory)
		{
			return FindAllApprovedRevisions(siteAwareCategory);
		}
	}
}
