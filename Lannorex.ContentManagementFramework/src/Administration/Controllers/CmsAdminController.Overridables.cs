using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	/// <summary>
	/// The members of CmsAdminController&lt;T&gt; that derived controllers override: category
	/// storage, revision history, workflow notes and entity annotations.
	/// </summary>
	public abstract partial class CmsAdminController<T>
	{
		/// <summary>
		/// Adds a category; derived controllers that keep categories override this. Otherwise
		/// AddCategory replies with status 500.
		/// </summary>
		/// <returns>true, if the category was added.</returns>
		protected virtual bool _AddCategory(string categoryName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Renames a category; see _AddCategory.
		/// </summary>
		/// <returns>true, if the category was renamed.</returns>
		protected virtual bool _EditCategory(int id, string categoryName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The revisions of the entity with the given id; none unless a derived controller keeps
		/// revisions.
		/// </summary>
		protected virtual IEnumerable<CmsAdminRevisionViewModel> PopulateRevisionModel(int entityId)
		{
			return new List<CmsAdminRevisionViewModel>();
		}

		/// <summary>
		/// The workflow notes of the entity with the given id; none unless a derived controller
		/// runs a workflow.
		/// </summary>
		protected virtual IEnumerable<CmsWorkflow> PopulateWorkflowNotesModel(int entityId)
		{
			return new List<CmsWorkflow>();
		}

		/// <summary>
		/// The notes placed on the entity with the given id; a derived controller that supports
		/// notes overrides this, otherwise the answer is 404.
		/// </summary>
		public virtual ActionResult EntityAnnotations(int id)
		{
			return HttpNotFound();
		}
	}
}
