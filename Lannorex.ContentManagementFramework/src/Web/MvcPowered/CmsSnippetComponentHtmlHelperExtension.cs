/*
 * Adds an HtmlHelper shortcut that creates a snippet component with an optional content type.
 */
namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    using System.Web.Mvc;

    public static class CmsSnippetComponentHtmlHelperExtension
    {
        public static CmsSnippetComponent CmsSnippet(this HtmlHelper htmlHelper, string contentType = null)
        {
            return new CmsSnippetComponent(htmlHelper, contentType);
        }
    }
}
