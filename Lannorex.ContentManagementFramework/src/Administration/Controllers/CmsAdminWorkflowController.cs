/*
 * Adds publication-workflow actions to the admin controller for revisionable entities. Transitions
 * are requested through WorkflowItem, which loads the current revision, passes it to the revision
 * service and raises WorkflowProcessed for positive transition ids. The user, workflow and
 * annotation services are created lazily and cached per controller instance. Annotations are saved
 * from a posted model, mapped into domain objects. They are read back into a view model whose
 * colours come from per-user-group metadata, falling back to one default colour when no metadata
 * exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.DomainFramework.Domain;
using System.Web;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	/// <summary>
	/// Хранит методы связанные с потоком публикации.
	/// </summary>
	public abstract partial class CmsAdminWorkflowController<T> : CmsAdminController<T>
		where T : CmsRevisionableEntityObject, new()
	{
		/// <summary>
		/// Вызывается после перехода сущности в следующее состояние.
		/// </summary>
		public event EventHandler<WorkflowEventArgs<T>> WorkflowProcessed;

		/// <summary>
		/// Команда для вызова события WorkflowProcessed.
		/// </summary>
		protected virtual void OnWorkflowProcessed(WorkflowEventArgs<T> e)
		{
			// The delegate is copied to a local first, so a handler that unsubscribes between the
			// null check and the call cannot cause a null invocation.
			EventHandler<WorkflowEventArgs<T>> handler = WorkflowProcessed;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Дает доступ к сервису процесса публикаций сущностей.
		/// </summary>
		protected virtual CmsWorkflowService WorkflowService
		{
			// The service is created on first access and then reused for the rest of this
			// controller instance's life.
			get { return _workflowService ?? (_workflowService = new CmsWorkflowService()); }
		}

		/// <summary>
		/// Дает доступ к ревизионному сервису сущностей.
		/// </summary>
		protected abstract CmsEntityRevisionService<T> EntityRevisionService { get; }

		/// <summary>
		/// Дает доступ к сервису пользователей.
		/// </summary>
		protected virtual CmsUserService UserService
		{
			get { return _userService ?? (_userService = new CmsUserService()); }
		}

		/// <summary>
		/// Дает доступ к сервису замечаний к сущностям.
		/// </summary>
		protected virtual CmsEntityAnnotationService EntityAnnotationService
		{
			get { return _entityAnnotationService ?? ( _entityAnnotationService = new CmsEntityAnnotationService()); }
		}

		#region Micro Actions

		public ActionResult RevisionHistory(int id)
		{
			var model = PopulateRevisionModel(id);

			return PartialView(model);
		}

		public ActionResult WorkflowNotes(int id)
		{
			var model = PopulateWorkflowNotesModel(id);

			return PartialView(model);
		}

		public virtual ActionResult ReassignForApproval(int? userGroupId, int? assignedUserId)
		{
			// userGroupId is passed through even when null. The model starts with the given
			// assigned user preselected.
			var users = UserService.GetForUserGroup(userGroupId);
			var model = new CmsAdminWorkflowReassignForApprovalModel(users)
				            {
					            AssignedUserId = assignedUserId
							};

			return PartialView(model);
		}

		#endregion

		#region ControllerActions

		[HttpPost]
		public virtual ActionResult WorkflowItem
			(int id, int workflowTransitionId, string notes, int? assignedUserId = default(int?))
		{
			ActionResult json = null;

			// When there is no current revision, nothing is processed and the response falls
			// through to Json(0).
			var entity = EntityRevisionService.GetCurrentRevision(id);
			if (entity != null)
			{
				try
				{
					ProcessWorkflow(entity, notes, workflowTransitionId, assignedUserId);
					// This runs only after ProcessWorkflow returns without throwing.
					CmsRoute.ClearByDependency();
					json = Json(1);
				}
				catch (Exception excep)
				{
					// As with the category actions, a failure becomes status 500 with the
					// exception message as text.
					ControllerContext.HttpContext.Response.StatusCode = 500;

					json = Content(excep.Message, "text/html", Encoding.UTF8);
				}
			}

			return json ?? Json(0);
		}

		/// <summary>
		/// Запуск потока публикаций.
		/// </summary>
		protected virtual ActionResult StartWorkflow(T entity, DateTime? approvalDeadlineDate,
		                                             DateTime? reviewDeadlineDate)
		{
			// Starts the workflow with transition 0, empty notes and no assigned user.
			return StartWorkflow(entity, approvalDeadlineDate, reviewDeadlineDate, 0, string.Empty);
		}

		protected virtual ActionResult StartWorkflow
			(T entity, DateTime? approvalDeadlineDate, DateTime? reviewDeadlineDate, int transitionId, string notes,
			 int? assignedUserId = default(int?))
		{
			EntityRevisionService.StartWorkflow(entity, approvalDeadlineDate, reviewDeadlineDate, transitionId, notes,
			                                    assignedUserId);

			// After the service call, the browser is sent to the Index action of the CmsWorkflow
			// controller.
			return RedirectToAction("Index", "CmsWorkflow");
		}

		/// <summary>
		/// Переход сущности в следующий статус потока публикаций.
		/// </summary>
		protected virtual void ProcessWorkflow(T entity, string notes, int transitionId = 0, int? assignedUserId = default(int?))
		{
			EntityRevisionService.ProcessWorkflow(entity, notes, transitionId, assignedUserId);

			// The service is called for every transition id, but the event fires only for positive
			// ids. With the default of 0, no handlers run.
			if (transitionId > 0)
			{
				OnWorkflowProcessed(new WorkflowEventArgs<T>() {Entity = entity});
			}
		}

		public virtual ActionResult SaveEntityAnnotations(CmsAdminAnnotationSaveModel model)
		{
			ActionResult result = null;
			// When model state is invalid, nothing is saved and Json(0) is returned. Exceptions
			// thrown by SaveForEntity inside this block are not caught here.
			if (ModelState.IsValid)
			{
				// A null or empty Notes list is passed as null. Otherwise each note is mapped with
				// EntityId and EntityTypeParameter taken from the model, not from the note. The
				// mapping is a deferred LINQ query that runs when the service enumerates it.
				EntityAnnotationService.SaveForEntity(model.EntityId, model.EntityTypeParameter,
			    	                                     !(model.Notes != null && model.Notes.Any())
			    	                                     	? null
			    	                                     	: (
			    	                                     	  	  from p in model.Notes
			    	                                     	  	  select
			    	                                     	  	  	new CmsEntityAnnotation()
			    	                                     	  	  		{
			    	                                     	  	  			Id = p.Id,
			    	                                     	  	  			AnnotationText = p.AnnotationText,
			    	                                     	  	  			EntityId = model.EntityId,
			    	                                     	  	  			EntityTypeParameter = model.EntityTypeParameter,
			    	                                     	  	  			IsMinimized = p.IsMinimized,
			    	                                     	  	  			X = p.X,
			    	                                     	  	  			Y = p.Y,
			    	                                     	  	  			Z = p.Z,
			    	                                     	  	  			Comments = (p.Comments != null && p.Comments.Any()) ? (
			    	                                     	  	  				from q in p.Comments
			    	                                     	  	  				select new CmsEntityAnnotationComment()
			    	                                     	  	  				{
																					Id = q.Id,
			    	                                     	  	  					AnnotationId = q.AnnotationId,
			    	                                     	  	  					CommentText = q.CommentText
			    	                                     	  	  				}) : null
			    	                                     	  	  		}),
			    	                                     (model.AnnotationsForDelete != null && model.AnnotationsForDelete.Any())
			    	                                     	? model.AnnotationsForDelete.Where(p => p > 0)
			    	                                     	: null,
			    	                                     (model.CommentsForDelete != null && model.CommentsForDelete.Any())
			    	                                     	? model.CommentsForDelete.Where(p => p > 0)
			    	                                     	: null);

				result = Json(1);
			}

			return result ?? Json(0);
		}

		[NonAction]
		protected virtual ActionResult EntityAnnotations(int id, string entityTypeParameter)
		{
			var allUserGroups = MembershipService.GetAllUserGroups();

			// Colour metadata is looked up for the CmsUserGroup type through a blank instance.
			// When none exists, every group gets the same default colour.
			var colors = EntityMetaInformationService.GetMetaForEntity(new CmsUserGroup());
			var model = new CmsAdminAnnotationModel()
							{
								EntityId = id,
								EntityTypeParameter = entityTypeParameter,
								CurrentUser = CmsContext.ContextUser,
								ColorDefinitions = colors != null
										? from p in colors.Metas
										  select
											new CmsAdminAnnotationColorScheme()
												{
													Color = p.EntityMetaValue,
													UserGroupId = p.EntityId,
													UserGroupName = (allUserGroups.FirstOrDefault(q => q.Id == p.EntityId) ?? new CmsUserGroup()).GroupName
												}
										: from p in allUserGroups
										  select
											new CmsAdminAnnotationColorScheme()
												{
													Color = "#c0d53a",
													UserGroupId = p.Id,
													UserGroupName = p.GroupName
												}
							};

			// These are the ids of groups that have a colour definition. The query is deferred, so
			// each Contains call below enumerates ColorDefinitions again.
			var coloredUserGroups = model.ColorDefinitions.Select(p => p.UserGroupId);

			#region Comments

			var annotations = EntityAnnotationService.GetForEntity(id, entityTypeParameter);
			if (annotations != null)
			{
				model.Notes = from p in annotations
				              select
				              	new CmsEntityAnnotationModel()
				              		{
				              			AnnotationText = p.AnnotationText,
				              			EntityId = p.EntityId,
				              			EntityTypeParameter = p.EntityTypeParameter,
				              			Id = p.Id,
				              			UserGroupId = (p.UserGroups.FirstOrDefault(q => coloredUserGroups.Contains(q.Id)) ?? new CmsUserGroup()).Id,
				              			IsMinimized = p.IsMinimized,
				              			X = p.X,
				              			Y = p.Y,
				              			Z = p.Z,
				              			Comments = p.Comments != null ? p.Comments.OrderBy(q => q.OrderIndex).AsEnumerable() : new List<CmsEntityAnnotationComment>(),
										UserCreatedBy = p.UserCreatedBy ?? "unknown"
				              		};
			}
			else
			{
				// When there are no annotations, the view still receives a non-null, empty Notes
				// collection.
				model.Notes = new List<CmsEntityAnnotationModel>();
			}

			#endregion

			#region Color Scheme

			var currentUserGroups = MembershipService.GetUserGroups(ContextUser);
			// When the user belongs to no groups, CurrentUserGroupId keeps whatever value the
			// model has by default.
			if (currentUserGroups != null && currentUserGroups.Any())
			{
				// The current user's group is taken as the first of their groups that has a colour
				// definition, 0 when none has one.
				model.CurrentUserGroupId = (currentUserGroups.Where(q => coloredUserGroups.Contains(q.Id)).FirstOrDefault() ?? new CmsUserGroup()).Id;
			}

			#endregion

			// This action is marked NonAction, so it is reachable only through derived controllers
			// that call it.
			return PartialView(model);
		}

		#endregion

		private CmsWorkflowService _workflowService;
		private CmsUserService _userService;
		private CmsEntityAnnotationService _entityAnnotationService;
	}
}
