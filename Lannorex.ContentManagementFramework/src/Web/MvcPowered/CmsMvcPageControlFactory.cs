/*
 * Renders one CMS page control into an MVC page, choosing the rendering path from the control's
 * type kind. ExecuteControl checks its arguments and then dispatches. Region previews and content
 * are written to the given writer. Partial views go through RenderPartial. Action-based controls
 * go through RenderAction, with route values built from the control's model plus an area entry. A
 * failure while rendering becomes an inline red error box, unless debugging is enabled for the
 * request, in which case it is rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;
using Lannorex.ContentManagementFramework.Web.StartUp;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Routing;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    internal static class CmsMvcPageControlFactory
    {
        /// <summary>
        /// Выполняет рендеринг контдрола в соответствии с его типом
        /// </summary>
        /// <param name="pageControl">Экземпляр модели данных, описывающий контрол</param>
        /// <param name="regionName">Имя региона, в котором находится контрол</param>
        /// <param name="writer">Поток записи</param>
        /// <param name="helper">HtmlHelper на шаблоне страницы</param>
        public static void ExecuteControl(string regionName, CmsPageControl pageControl, TextWriter writer, HtmlHelper helper)
        {
            // These checks run before the try block, so a failure here is never turned into the
            // inline error box.
            Guard.ArgumentNotEmpty(regionName, "regionName");
            Guard.ArgumentNotNull(pageControl, "pageControl");
            Guard.ArgumentNotNull(writer, "writer");
            Guard.ArgumentNotNull(helper, "helper");

            // Members of controlParams are bound at runtime, so a missing member or a wrong value
            // type throws during rendering and is handled by the catch below.
            dynamic controlParams;
            try
            {
                switch (pageControl.CommonPageControlType)
                {
                    case PageControlTypeKind.TemplateRegionPreview:
                        RenderTemplateRegionPreview(regionName, writer);
                        break;
                    case PageControlTypeKind.Content:
                    case PageControlTypeKind.Snippet:
                        RenderContent(pageControl.PageControlContent, writer);
                        break;
                    case PageControlTypeKind.Media:
                        // Media controls produce no output here.
                        break;
                    case PageControlTypeKind.MvcPartial:
                        controlParams = PageControlExtensions.GetCmsMvcPartialControlParameters(pageControl);
                        RenderMvcPartial(controlParams.PartialViewName, controlParams.PartialViewModel, helper);
                        break;
                    case PageControlTypeKind.ModulePart:
                        controlParams = PageControlExtensions.GetCmsMvcPartialControlParameters(pageControl);
                        var controller = (string)controlParams.ActionController;
                        var action = (string)controlParams.ActionName;
                        // Action rendering is used only when both controller and action are
                        // non-empty. Otherwise the partial view named in the same parameters is
                        // rendered instead.
                        if (!string.IsNullOrEmpty(controller) && !string.IsNullOrEmpty(action))
                        {
                            RenderMvcAction(controller, action, controlParams.PartialViewModel, helper,
                                CmsPolicy.FrontEndArea);
                        }
                        else //backward compatibility with already created old fashion evolutive content module instances.
                        {
                            RenderMvcPartial(controlParams.PartialViewName, controlParams.PartialViewModel, helper);
                        }
                        break;
                    case PageControlTypeKind.MvcAction:
                    case PageControlTypeKind.ContentModule:
                        controlParams = PageControlExtensions.GetCmsMvcPartialControlParameters(pageControl);
                        // MvcAction controls are routed to the front-end area and ContentModule
                        // controls to a fixed area name. In both cases, empty controller or action
                        // values make RenderMvcAction output nothing.
                        var areaName = pageControl.CommonPageControlType == PageControlTypeKind.MvcAction ? CmsPolicy.FrontEndArea : "CMS::ContentModuleArea";
                        RenderMvcAction(controlParams.ActionController, controlParams.ActionName, controlParams.PartialViewModel, helper, areaName);
                        break;
                }
            }
            catch (Exception ex)
            {
                // With debugging off, the page keeps rendering and only this control is replaced
                // by an error box.
                if (!helper.ViewContext.HttpContext.IsDebuggingEnabled)
                {
                    RenderControlError(pageControl, writer, ex);
                }
                else
                {
                    // A bare throw keeps the original stack trace for the debugger.
                    throw;
                }
            }
        }

        #region Render Control

        private static void RenderControlError(CmsPageControl pageControl, TextWriter writer, Exception ex)
        {
            var control = new TagBuilder("div");
            control.MergeAttribute("style", "color: #ff0000; border: 1px dashed #ff0000; padding: 5px;", true);
            // Both the control id and the messages are HTML-encoded before insertion. Only one
            // level of inner exception is reported, appended after " : ".
            control.InnerHtml = string.Format(
                @"<p>Lannorex.ContentManagementFramework runtime error: <br/>Error loading control. PageControlId = {0}; <br/> Exception = {1}</p>",
                HttpUtility.HtmlEncode(pageControl.Id),
                HttpUtility.HtmlEncode(ex.InnerException == null ? ex.Message : ex.Message + " : " + ex.InnerException.Message));
            writer.Write(control.ToString(TagRenderMode.Normal));
        }
        
        private static void RenderContent(string contentBody, TextWriter writer)
        {
            // The body is written unchanged, followed by a line break. A null body writes just the
            // line break.
            writer.WriteLine(contentBody);
        }

        private static void RenderMvcMedia(string contentValue, TextWriter writer)
        {
        }

        private static void RenderMvcPartial(string view, object model, HtmlHelper helper)
        {
            // A blank view name renders nothing and raises no error.
            if (!String.IsNullOrWhiteSpace(view))
            {
                helper.RenderPartial(view, model);
            }
        }

        private static void RenderMvcAction(string controller, string action, object model, HtmlHelper helper, string areaName)
        {
            // If either name is blank, the control silently renders nothing.
            if (!string.IsNullOrWhiteSpace(controller) && !string.IsNullOrWhiteSpace(action))
            {
                var dictionary = GetRouteValuesFromModel(model);

                if (!string.IsNullOrWhiteSpace(areaName))
                {
                    // MergeDictionaries keeps the first value for each key, so an area already
                    // present in the model's route values wins. For example, a model { id = 5,
                    // area = "X" } merged with areaName "Front" yields id = 5, area = "X".
                    dictionary = MergeDictionaries(new[] {dictionary, new RouteValueDictionary(new {area = areaName})});
                }

                // RenderAction writes through the helper's view output rather than through a
                // writer argument.
                helper.RenderAction(action, controller, dictionary);
            }
        }

        /// <summary>
        /// A complex model has its public properties become route values, so new { id = 3 } gives {
        /// id = 3 }. A primitive, enum or string is wrapped under the single key "model", so 42
        /// gives { model = 42 }. A null model yields an empty dictionary.
        /// </summary>
        internal static RouteValueDictionary GetRouteValuesFromModel(object model)
        {
            RouteValueDictionary dictionary;

            if (CanModelBeTransformedToRouteAsIs(model))
            {
                dictionary = new RouteValueDictionary(model);
            }
            else
            {
                dictionary = new RouteValueDictionary(new {model});
            }

            return dictionary;
        }

        private static bool CanModelBeTransformedToRouteAsIs(object model)
        {
            var canBeTransformed = true;

            if (model != null)
            {
                var type = model.GetType();
                // Types such as decimal, DateTime and Guid are not primitive, so they are expanded
                // by their properties rather than wrapped.
                canBeTransformed = !type.IsEnum && !type.IsPrimitive && type != typeof(string);
            }

            return canBeTransformed;
        }

        private static void RenderTemplateRegionPreview(string regionName, TextWriter writer)
        {
            var control = new TagBuilder("div");
            control.MergeAttribute("style", "color: #ff0000; border: 1px dashed #ff0000; padding: 5px;", true);
            // SetInnerText HTML-encodes the region name.
            control.SetInnerText(regionName);
            writer.Write(control.ToString(TagRenderMode.Normal));
        }

        private static RouteValueDictionary MergeDictionaries(params RouteValueDictionary[] dictionaries)
        {
            var result = new RouteValueDictionary();
            // Null dictionaries are skipped. Keys compare case-insensitively in
            // RouteValueDictionary, so "Area" and "area" count as the same key, and the earlier
            // dictionary's value is kept.
            foreach (var dictionary in dictionaries.Where(d => d != null))
            {
                foreach (var pair in dictionary)
                {
                    if (!result.ContainsKey(pair.Key))
                    {
                        result.Add(pair.Key, pair.Value);
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
