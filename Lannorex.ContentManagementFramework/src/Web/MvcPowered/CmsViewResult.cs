using System.Runtime.InteropServices;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Domain.Special;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// View Result from CMS
	/// </summary>
	[ComVisible(false)]
	public class CmsViewResult : ViewResult
	{
		private CmsTemplateTypeKind _templateType;

		/// <summary>
		/// Type of template - see <see cref="CmsTemplateTypeKind"/>
		/// </summary>
		[ComVisible(false)]
		public CmsTemplateTypeKind TemplateType
		{
			get { return _templateType; }
			set { _templateType = value; }
		}

		private bool _isForPreview;

		/// <summary>
		/// Flag of Viewing on Preview mode
		/// </summary>
		[ComVisible(false)]
		public bool IsForPreview
		{
			get { return _isForPreview; }
			set { _isForPreview = value; }
		}

		/// <summary>
		/// Find View on Server and produce Runtime code
		/// </summary>
		/// <param name="context">see <see cref="ControllerContext"/></param>
		/// <returns>see <see cref="ViewEngineResult"/></returns>
		protected override ViewEngineResult FindView(ControllerContext context)
		{
			ViewEngineResult viewEngineResult = null;
			// MvcForm and unknown kinds return null, which ViewResult then cannot render.
			switch (TemplateType)
			{
				case CmsTemplateTypeKind.MvcForm:
					break;
				case CmsTemplateTypeKind.MvcRazor:
					// The useCache argument is always true here, though CmsRazorViewEngine ignores
					// it.
					viewEngineResult = IsForPreview
						? CmsPreviewRazorViewEngine.GetInstance().FindView(context, ViewName, MasterName, true)
						: CmsRazorViewEngine.GetInstance().FindView(context, ViewName, MasterName, true);
					break;
			}

			return viewEngineResult;
		}
	}
}
