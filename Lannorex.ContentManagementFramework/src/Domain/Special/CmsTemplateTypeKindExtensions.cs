namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// Relates template kinds to page kinds.
	/// </summary>
	public static class CmsTemplateTypeKindExtensions
	{
		/// <summary>
		/// The kind of page a template of this kind makes: MVC templates make MVC pages, aspx master
		/// pages make web form pages.
		/// </summary>
		public static CmsPageTypeKind Convert(this CmsTemplateTypeKind templateType)
		{
			switch (templateType)
			{
				case CmsTemplateTypeKind.MvcForm:
				case CmsTemplateTypeKind.MvcRazor:
					return CmsPageTypeKind.AspNetMvc;
				case CmsTemplateTypeKind.WebForm:
					return CmsPageTypeKind.AspNetForm;
				default:
					return CmsPageTypeKind.NotDefined;
			}
		}
	}
}
