/*
 * Abstract query command that returns content containers of one content type. It supplies the
 * command name and a cache key built from the command parameter.
 */
using System;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    /// <summary>
    /// Команда для выборки всех экземпляров контента определённого типа.
    /// </summary>
    [ComVisible(false)]
    public abstract class CmsContentGetForContentTypeCommand : BaseEntityParameterCommand<CmsContentContainer, CmsContentGetForContentTypeCommandParameter>
    {
        /// <summary>
        /// Публичный уникальный ключ/имя сущности внутри домена.
        /// </summary>
        [ComVisible(false)]
        public override String CommandName
        {
            [ComVisible(false)]
            get { return "CmsContentGetForContentTypeCommand"; }
        }

        /// <summary>
        /// Ключ для кеширования параметров
        /// </summary>
        [ComVisible(false)]
        public override string CacheKey
        {
            [ComVisible(false)]
            get
            {
                // The key joins the content type Id, the paging values and the site scope, so each
                // page and scope gets its own cache entry. A missing site group or site becomes 0.
                // For example, type 5, view 2, 20 per view, no group and site 3 give
                // "ContentTypeId_5;CurrentView_2;TotalOnTheView_20;SiteGroupId_0; SiteId_3".
                return String.Format("ContentTypeId_{0};CurrentView_{1};TotalOnTheView_{2};SiteGroupId_{3}; SiteId_{4}",
                    CommandParameter.Id,
                    CommandParameter.CurrentView,
                    CommandParameter.TotalOnTheView,
                    CommandParameter.SiteGroupId.GetValueOrDefault(0),
                    CommandParameter.SiteId.GetValueOrDefault(0));
            }
        }
    }
}
