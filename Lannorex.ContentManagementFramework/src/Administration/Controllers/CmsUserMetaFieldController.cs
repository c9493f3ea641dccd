namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
#if !SILVERLIGHT
    public class CmsUserMetaFieldController : CmsBaseEntityMetaFieldLinkController
    {
        protected override string TypeParameter { get { return "User"; } }
    }
#endif
}
