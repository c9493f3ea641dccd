/*
 * Gives the generic admin controller a storage facade for T, a partial file-system view of one
 * entity, and POST actions that add or rename a category. The category actions share one helper
 * that answers with JSON 1 or 0, or with HTTP 500 and the exception message.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Web.Mvc;
using System.Linq.Expressions;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Administration.Logic;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.DomainFramework.Domain;
using Lannorex.ContentManagementFramework.Web.Etc;
using Lannorex.ContentManagementFramework.SystemFacade.Common;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.ContentManagementFramework.Domain.Special;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	/// <summary>
	/// Базовый класс контроллеров админиского сайта.
	/// </summary>
	public abstract partial class CmsAdminController<T> : CmsAdminController	where T : class, IEntityObject
	{

		/// <summary>
		/// Returns the StorageFacade&lt;T&gt; that the field initializer creates once per
		/// controller instance. It is virtual, so a subclass can return another IStorage&lt;T&gt;.
		/// </summary>
		public virtual IStorage<T> CommonStorage
		{
			get { return _storage; }
		}

		#region FileSystem View

		/// <summary>
		/// Точка входа для получения FileSistem View объекта.
		/// </summary>
		public virtual ActionResult FileSystemView(int? id)
		{
			var root = FileViewFactory.GetRoot<T>(id);

			// A null root gives an empty response instead of a partial view with a null model.
			return root != null ? PartialView(root) : (ActionResult) new EmptyResult();
		}

		#endregion

		#region Category Handling

		[HttpPost]
		public virtual ActionResult AddCategory(int id, string categoryName)
		{
			// Passing null rather than the id sends AddOrEditCategory down the add branch.
			return AddOrEditCategory(null, categoryName);
		}

		[HttpPost]
		public virtual ActionResult EditCategory(int id, string categoryName)
		{
			return AddOrEditCategory(id, categoryName);
		}

		private ActionResult AddOrEditCategory(int? id, string categoryName)
		{
			ActionResult result = null;

			// A null, empty or whitespace-only name skips both operations, so the caller gets
			// Json(0).
			if (!string.IsNullOrWhiteSpace(categoryName))
			{
				try
				{
					// The boolean from the edit or add helper becomes 1 or 0 in the JSON body.
					result = Json(
						(id.HasValue ? _EditCategory(id.Value, categoryName) : _AddCategory(categoryName)) ? 1 : 0);
				}
				catch (Exception excep)
				{
					// Any exception is turned into status 500 with its message as the body, so the
					// client can show the reason.
					ControllerContext.HttpContext.Response.StatusCode = 500;

					result = Content(excep.Message, "text/html", Encoding.UTF8);
				}
			}

			return result ?? Json(0);
		}

		#endregion

		private readonly IStorage<T> _storage = new StorageFacade<T>();
	}
}
