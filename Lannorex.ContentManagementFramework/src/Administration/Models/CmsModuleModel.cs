using System;
using Lannorex.ContentManagementFramework.Administration.Attributes;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// Admin form of a module: an MVC partial view or an MVC action that pages can embed.
	/// </summary>
	[Serializable]
	public class CmsModuleModel : CmsSiteAwareModel
	{
		[GlobalizedRequired("Please enter name", "cms_Modules")]
		public string ModuleName { get; set; }

		public string ModuleDescription { get; set; }

		public PageControlTypeKind ControlType { get; set; }

		public string PartialViewName { get; set; }

		public string PartialAdministrationViewName { get; set; }

		public string PartialModelType { get; set; }

		public string ActionController { get; set; }

		public string ActionName { get; set; }
	}
}
