/*
 * Serves the admin pages that list, create, edit, show and delete CMS users, including paged grid
 * data, group membership and custom meta fields. Reads go through UserInformationService and
 * writes through MembershipService, inside a business transaction that also covers entity metas.
 * Posted meta entries are mapped into EntityMetaInformation before saving or redisplaying. The
 * groups a user can pick come from GetPermissionGroups, which filters by the current user's own
 * groups. GetAssignableGroupIds then drops any posted group id outside that set. Whether a
 * password may be set is decided by IsUserCanSetPassword against the cached current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Lannorex.ContentManagementFramework.Administration.Attributes;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common.Exceptions;
using Lannorex.DomainFramework.Common.Locator;
using System.Web;
using Telerik.Web.Mvc;
using CommonServiceLocator;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	/// <summary>
	/// Контроллер для формы администрирования пользователя
	/// </summary>
	public class CmsUserController : CmsAdminController
	{
		/// <summary>
		/// Created in the constructor and used only for the duplicate-email lookup in Add.
		/// </summary>
		private CmsUserService UserService;
		private IEntityBusinessService<CmsUserGroup, int> _userGroupService;
		/// <summary>
		/// Cached per controller instance after the first read of CurrentUser.
		/// </summary>
		private CmsUser _currentUser;

		/// <summary>
		/// Creates the facade on first read and reuses it afterwards; virtual so a subclass can
		/// supply its own service.
		/// </summary>
		protected virtual IEntityBusinessService<CmsUserGroup, int> UserGroupService
		{
			get
			{
				if (_userGroupService == null)
				{
					_userGroupService = new BusinessServiceFacade<CmsUserGroup, int>();
				}
				return _userGroupService;
			}
		}

		protected virtual CmsUser CurrentUser
		{
			// Resolves ICmsContext from the service locator once and keeps its ContextUser, so
			// later permission checks in the same request reuse that user.
			get { return _currentUser ?? (_currentUser = ((IServiceLocator)DependencyServiceLocator.Current).GetInstance<ICmsContext>().ContextUser); }
		}

		public CmsUserController()
		{
			UserService = new CmsUserService();
		}

		[ValidateInput(false)]
		public virtual ActionResult Index(int? pageSize)
		{
			var size = pageSize ?? DefaultPageSize;
			// Always loads page 1 here; later pages, sorting and resizing arrive through _Index.
			var users = UserInformationService.GetAllUserInformationForManagement(1, size);
			ViewBag.PageSize = size;
			ViewBag.Total = users.FirstOrDefault().TotalCount;
			return View(users.Select(p => p.LoggedInUser));
		}

		[GridAction(EnableCustomBinding = true)]
		[ValidateInput(false)]
		public virtual ActionResult _Index(GridCommand command)
		{
			ActionResult result = null;
			IEnumerable<CmsUserInformation> users = null;
			// A page size of zero or less falls back to DefaultPageSize.
			var pageSize = command.PageSize > 0 ? command.PageSize : DefaultPageSize;

			try
			{
				string sortMember = null;
				string sortDirection = null;
				// Only the first sort descriptor is used; with none, both values stay null and are
				// passed on as such.
				if (command.SortDescriptors.Count > 0)
				{
					sortMember = command.SortDescriptors[0].Member;
					sortDirection = command.SortDescriptors[0].SortDirection.ToString();
				}
				users = UserInformationService.GetAllUserInformationForManagement(command.Page, pageSize, sortMember, sortDirection);
				// Every information row carries the overall count, so the first row's TotalCount
				// is the grid total; an empty page gives 0.
				result = View(new GridModel<CmsUser>
				{
					Data = users.Select(p => p.LoggedInUser),
					Total = users.Select(p => p.TotalCount).FirstOrDefault()
				});
			}
			catch (Exception ex)
			{
				// Any failure is sent back as status 500 with the exception message as the body,
				// instead of a grid model.
				ControllerContext.HttpContext.Response.StatusCode = 500;
				result = Content(ex.Message, "text/html", Encoding.UTF8);
			}
			return result;
		}

		/// <summary>
		/// Starts from a new CmsUser's meta information and, when metas were posted, replaces its
		/// Metas with one entry per posted meta. Each entry carries the value as a string, the
		/// label, the required flag, the editor name and the field name and type. A null list
		/// leaves the default information unchanged.
		/// </summary>
		private static CmsEntityMetaInformation MappMetaToModel(IEnumerable<CmsEntityMetaModel> metas)
		{
			CmsEntityMetaInformation result = new CmsUser().EntityMetaInformation;
			if (metas != null)
			{
				result.Metas = new List<CmsEntityMeta>();
				foreach (var meta in metas)
				{
					result.Metas.Add(new CmsEntityMeta
					{
						EntityMetaValue = meta.Value == null ? null : meta.Value.ToString(),
						EntityMetaFieldLink = new CmsEntityMetaFieldLink
						{
							IsRequired = meta.IsRequired,
							DisplayLabel = meta.Label,
							EditorName = meta.EditorName,
							EntityMetaField = new CmsEntityMetaField()
							{
								MetaFieldName = meta.Name,
								MetaFieldType = meta.Type
							}
						}
					});
				}
			}
			return result;
		}

		[HttpGet]
		public virtual ActionResult Add()
		{
			var model = new CmsUserContainer(new CmsUser()) { IsAutoGeneratePassword = true, IsCanSetPassword = true };
			SetModelSources(model);
			return View(model);
		}

		[HttpPost]
		public virtual ActionResult Add(CmsUserContainer model)
		{
			if (model.Metas != null && model.Metas.Any())
			{
				// The counter matches the model-binding index, so an error for the third entry is
				// keyed "Metas[2].Value" and appears beside that field.
				int counter = 0;
				foreach (var meta in model.Metas)
				{
					if (meta.IsRequired && meta.Value == null)
						ModelState.AddModelError("Metas[" + counter + "].Value", GetText("Please enter {0}", "cms_Users", meta.Name.ToLower()));
					counter++;
				}
			}
			 // Mapped before validity is checked so that a redisplayed form still shows the meta
			 // fields.
			 model.EntityMetaInformation = MappMetaToModel(model.Metas);

			var user = UserService.GetByEmail(model.UserEmail);
			if (user != null)
			{
				ModelState.AddModelError("UserEmail", GetText("User with the same email is already exists.", "cms_Users"));
			}

			if (model.IsAutoGeneratePassword)
			{
				model.NewPassword = null;
				model.ReNewPassword = null;
				model.IsSendEmail = true;
			}
			else
			{
				if (string.IsNullOrEmpty(model.NewPassword))
				{
					ModelState.AddModelError("NewPassword", GetText("Please enter new password", "cms_Users"));
				}
			}

			// Overwrites the posted flag with one computed from the current user's rights.
			model.IsCanSetPassword = IsUserCanSetPassword(model.Id);

			if (ModelState.IsValid)
			{
				CmsUser cmsUser;

				// User creation, group assignment and meta writes share one transaction; Commit is
				// reached only if every step returns without throwing.
				using (var transaction = new BusinessServiceTransaction<CmsUserInformation>().With<CmsEntityMeta>())
				{
					cmsUser = MembershipService.CreateUser(model.LoginName, model.UserEmail, model.Firstname, false, model.SiteCategory, model.Lastname, model.NewPassword, model.IsSendEmail, model.Locale);

					if (model.SelectedUserGroups != null)
					{
						// A userId of 0 keeps only the groups the current user is permitted to
						// grant.
						MembershipService.AssignToGroups(cmsUser, GetAssignableGroupIds(model.SelectedUserGroups, 0).Select(p => new CmsUserGroup { Id = p }));
					}

					if (model.Metas != null)
					{
						foreach (var meta in model.Metas)
						{
							// meta.Type holds a type name that is resolved with Type.GetType; a
							// name that cannot be resolved yields null.
							cmsUser.SetMetaValue(meta.Name, meta.Value, Type.GetType(meta.Type), true);
						}
					}
					transaction.Commit();
				}

				return RedirectToAction("Index");
			}

			// Available languages are not posted back, so they are reloaded before redisplaying.
			SetModelSources(model);
			return View(model);
		}

		private static void SetModelSources(CmsUserContainer model)
		{
			model.AvailableLanguages = new BusinessServiceFacade<CmsSystemLanguage, int>().FindAll();
		}

		[HttpGet]
		public virtual ActionResult Edit(int id)
		{
			// A non-positive id, or an id with no user, falls through to an empty container.
			if (id > 0)
			{
				CmsUserInformation userInfo = UserInformationService.GetUserInformationForManagement(id);
				if (userInfo != null && userInfo.LoggedInUser != null)
				{
					var model = new CmsUserContainer(userInfo.LoggedInUser) { IsChangePassword = false, IsCanSetPassword = IsUserCanSetPassword(id) };
					SetModelSources(model);
					return View(model);
				}
			}

			return View(new CmsUserContainer { IsChangePassword = false });
		}

		[HttpPost]
		[ValidateInput(false)]
		public virtual ActionResult Edit(CmsUserContainer model)
		{
			ActionResult result = null;
			 model.EntityMetaInformation = MappMetaToModel(model.Metas);
			model.IsCanSetPassword = IsUserCanSetPassword(model.Id);
			if (ModelState.IsValid)
			{
				CmsUser user = new CmsUser
				{
					Id = model.Id,
					LoginName = model.LoginName,
					UserEmail = model.UserEmail,
					Firstname = model.Firstname,
					Lastname = model.Lastname,
					IsEnabled = model.IsEnabled,
					Locale = model.Locale
				};
				// The password changes only when the current user may set it and a new value was
				// typed; otherwise the overload without a password is used.
				var changePassword = model.IsCanSetPassword && !string.IsNullOrEmpty(model.NewPassword);

				using (var transaction = new BusinessServiceTransaction<CmsUserInformation>().With<CmsEntityMeta>())
				{
					try
					{
						if (changePassword)
						{
							MembershipService.UpdateUser(user, model.NewPassword,  model.IsSendEmail);
						}
						else
						{
							MembershipService.UpdateUser(user,  model.IsSendEmail);
						}

						if (model.SelectedUserGroups != null)
						{
							// Passing model.Id keeps groups the edited user already holds, even
							// ones the current user could not grant.
							MembershipService.AssignToGroups(user, GetAssignableGroupIds(model.SelectedUserGroups, model.Id).Select(p => new CmsUserGroup { Id = p }));
						}

						if (model.AvailableUserGroups != null)
						{
							// The unselected groups are removed, filtered with userId 0 so that
							// only groups the current user may manage are touched.
							MembershipService.RemoveFromGroups(user, GetAssignableGroupIds(model.AvailableUserGroups, 0).Select(p => new CmsUserGroup { Id = p }));
						}
						if (model.Metas != null)
						{
							foreach (var meta in model.Metas)
							{
								user.SetMetaValue(meta.Name, meta.Value, Type.GetType(meta.Type), true);
							}
						}
						transaction.Commit();
						result = RedirectToAction("Index");
					}
					catch (ValidationException exc)
					{
						// A ValidationException becomes a form-wide error and the form is
						// redisplayed without committing; other exceptions propagate.
						ModelState.AddModelError("", exc.Message);
					}
				}
			}

			ViewBag.UserId = model.Id;
			SetModelSources(model);
			// result is set only after a successful commit.
			return result ?? View(model);
		}

		public virtual ActionResult UserDetails(int id)
		{
			ActionResult result = null;

			if (id > 0)
			{
				CmsUserInformation userInfo = UserInformationService.GetUserInformationForManagement(id);
				if (userInfo != null && userInfo.LoggedInUser != null)
				{
					result = PartialView(userInfo.LoggedInUser);
				}
			}

			// The fallback model is an empty CmsUserContainer, while the found case passes a
			// CmsUser.
			return result ?? PartialView(new CmsUserContainer());
		}

		public virtual ActionResult AccountDetails(int id)
		{
			var availableUserGroups = UserGroupService.FindAll();

			IEnumerable<CmsUserGroup> selectedUserGroups = new List<CmsUserGroup>();
			if (id > 0)
			{
				CmsUserInformation userInfo = UserInformationService.GetUserInformationForManagement(id);
				if (userInfo != null)
				{
					selectedUserGroups = userInfo.LoggedInUserGroups ?? new List<CmsUserGroup>();
				}
			}

			// Offered groups are all groups minus those the user already has, compared with
			// CmsUserGroup as the equality comparer; for id 0 all groups are offered. Only the
			// offered list is permission-filtered.
			var diff = id > 0 ? availableUserGroups.Except(selectedUserGroups, new CmsUserGroup()) : availableUserGroups;

			diff = GetPermissionGroups(diff);

			var result = new CmsUserGroupContainer
							{
								CmsUserId = id,
								AvailableUserGroups = diff,
								SelectedUserGroups = selectedUserGroups
							};

			return PartialView(result);
		}

		/// <summary>
		/// The permitted set is the groups the current user may grant plus, for an existing user,
		/// that user's current groups. For example, if the current user is a Power user and the
		/// posted ids are [1, 5], where 5 is a Developers group the target lacks, the result is
		/// [1].
		/// </summary>
		private List<int> GetAssignableGroupIds(IEnumerable<int> groupIds, int userId)
		{
			var permitted = new HashSet<int>(GetPermissionGroups(UserGroupService.FindAll()).Select(g => g.Id));
			if (userId > 0)
			{
				CmsUserInformation userInfo = UserInformationService.GetUserInformationForManagement(userId);
				if (userInfo != null && userInfo.LoggedInUserGroups != null)
				{
					permitted.UnionWith(userInfo.LoggedInUserGroups.Select(g => g.Id));
				}
			}
			return groupIds.Where(id => permitted.Contains(id)).ToList();
		}

		/// <summary>
		/// Users may always set their own password; for anyone else, the current user must belong
		/// to "Developers" or "Power user".
		/// </summary>
		private bool IsUserCanSetPassword(int id)
		{
			if (CurrentUser.Id == id)
			{
				return true;
			}
			else
			{
				var user = UserInformationService.GetUserInformationForManagement(CurrentUser.Id);
				if (user != null && user.LoggedInUserGroups != null && user.LoggedInUserGroups.Any())
				{
					return user.LoggedInUserGroups.Any(x => x.GroupName == "Developers" || x.GroupName == "Power user");
				}
				else return false;
			}
		}
		/// <summary>
		/// A "Developers" member gets every group back. A "Power user" gets all groups except
		/// "Developers". Anyone else loses "Developers", "Power user" and "Administration access".
		/// For example, a user only in "Editors" choosing among Developers, Editors and
		/// Administration access is offered just Editors.
		/// </summary>
		private IEnumerable<CmsUserGroup> GetPermissionGroups(IEnumerable<CmsUserGroup> groups)
		{
			var curUserGroups = UserInformationService.GetUserInformationForManagement(CurrentUser.Id).LoggedInUserGroups;
			if (curUserGroups.Any(x => x.GroupName == "Developers"))
			{
				return groups;
			}
			else if (curUserGroups.All(x => x.GroupName != "Developers"))
			{
				if (curUserGroups.All(x => x.GroupName != "Developers") &&
					curUserGroups.All(x => x.GroupName != "Power user"))
				{
					return groups.Where(x => x.GroupName != "Developers" &&
											x.GroupName != "Power user" &&
											x.GroupName != "Administration access");
				}
				if (curUserGroups.All(x => x.GroupName != "Developers") &&
					curUserGroups.Any(x => x.GroupName == "Power user"))
				{
					return groups.Where(x => x.GroupName != "Developers");
				}
			}
			return groups;
		}

		/// <summary>
		/// Deletes only when the id is positive and a user is found, and reports true once the
		/// transaction has committed.
		/// </summary>
		protected override bool _Delete(int id)
		{
			var deleted = false;

			if (id > 0)
			{
				CmsUserInformation userInfo = UserInformationService.GetUserInformationForManagement(id);
				if (userInfo != null && userInfo.LoggedInUser != null)
				{
					using (var transaction = new BusinessServiceTransaction<CmsUserInformation>())
					{
						MembershipService.DeleteUser(userInfo.LoggedInUser);
						transaction.Commit();
						deleted = true;
					}
				}
			}

			return deleted;
		}
	}
}
