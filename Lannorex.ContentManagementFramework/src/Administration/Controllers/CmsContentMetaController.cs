
/*
 * Ties the inherited meta-field link handling to one content type, building its type key and
 * return URL from the stored id.
 */
namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	internal class CmsContentMetaController : CmsBaseEntityMetaFieldLinkController
	{
		private readonly int typeId;

		public CmsContentMetaController( int typeId )
		{
			this.typeId = typeId;
		}

		protected override string TypeParameter
		{
			// For example, a typeId of 5 gives "Content5".
			get { return "Content" + typeId; }
		}

		protected override string IndexUrl
		{
			get { return "/admin/cmscontenttype/metafields/" + typeId; }
		}
	}
}
