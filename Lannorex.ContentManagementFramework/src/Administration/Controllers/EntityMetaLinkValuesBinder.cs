/*
 * A model binder that picks a meta values provider by the request's "MetaValuesProviderName" value
 * and returns that provider's settings.
 */
using System.Web.Mvc;

using Lannorex.ContentManagementFramework.Administration.Models.MetaFields;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    ///  ет метаданных дл€ привзки данных
    /// </summary>
    public class EntityMetaLinkValuesBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            // The request indexer searches the query string, form, cookies and server variables
            // for this key.
            var metaValuesProvider = MetaValuesProviderManager.Provider(controllerContext.HttpContext.Request["MetaValuesProviderName"]);

            if (metaValuesProvider != null)
            {
                return metaValuesProvider.GetSettings(controllerContext);
            }

            // When no provider is found, the bound value is an empty string rather than null.
            return "";
        }
    }
}
