using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Domain;
using System;

namespace Lannorex.ContentManagementFramework.Domain
{
    /// <summary>
    /// Базовая реализация сущности объекта, связанного с сайтом.
    /// </summary>
    /// <seealso cref="CmsTrackingEntityObject" />
    /// <seealso cref="ISiteAwareEntityObject" />
    [Serializable]
    public abstract class CmsSiteEntityObject : CmsTrackingEntityObject, ISiteAwareEntityObject
    {
        /// <summary>
        /// The category is not serialized. NotDefined means not yet computed, and the getter then
        /// asks GetCategory and caches the answer.
        /// </summary>
        [NonSerialized]
        private SiteAwareCategory _category = SiteAwareCategory.NotDefined;

        /// <summary>
        /// The loaded site and site group are serialized with the entity, unlike the category.
        /// </summary>
        private CmsSite _site;

        private CmsSiteGroup _siteGroup;

        /// <summary>
        /// Gets or sets the site group id.
        /// </summary>
        /// <value>
        /// The site group id.
        /// </value>
        public virtual int? SiteGroupId { get; set; }

        /// <summary>
        /// Gets or sets the site id.
        /// </summary>
        /// <value>
        /// The site id.
        /// </value>
        public virtual int? SiteId { get; set; }

        /// <summary>
        /// Получение категории сущности.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public SiteAwareCategory SiteCategory
        {
            get
            {
                // If GetCategory returns NotDefined, every read computes it again. Changing SiteId
                // or SiteGroupId does not reset the cached category.
                if (this._category == SiteAwareCategory.NotDefined)
                {
                    this._category = this.GetCategory();
                }
                return this._category;
            }
            set
            {
                this._category = value;
            }
        }

        /// <summary>
        /// Gets or sets the object's site.
        /// </summary>
        /// <value>
        /// The site.
        /// </value>
        [System.Xml.Serialization.XmlIgnore]
        [System.Web.Script.Serialization.ScriptIgnore]
        public CmsSite Site
        {
            get
            {
                // Null or 0 means no site. The cache is cleared only by the Site setter, so
                // assigning SiteId directly keeps the previously loaded site.
                if (_site == null && SiteId != null && SiteId != 0)
                {
                    var siteBusinessService = new BusinessServiceFacade<CmsSite, int>();
                    if (siteBusinessService != null)
                    {
                        _site = siteBusinessService.FindOne(SiteId ?? 0);
                    }
                }

                var result = _site;
                return result;
            }
            set
            {
                // Only the id is kept. The next read loads the site from the store instead of
                // returning the assigned instance.
                this.SiteId = (value != null)
                    ? value.Id
                    : (int?)null;
                _site = null; // если в дальнейшем будет вызвано, значение будет подгружено из базы
            }
        }

        /// <summary>
        /// Gets or sets the object's site group.
        /// </summary>
        /// <value>
        /// The site group.
        /// </value>
        [System.Xml.Serialization.XmlIgnore]
        [System.Web.Script.Serialization.ScriptIgnore]
        public CmsSiteGroup SiteGroup
        {
            get
            {
                if (this._siteGroup == null && SiteGroupId != null && SiteGroupId != 0)
                {
                    var businessService = new BusinessServiceFacade<CmsSiteGroup, int>();
                    if (businessService != null)
                    {
                        this._siteGroup = businessService.FindOne(SiteGroupId ?? 0);
                    }
                }

                var result = this._siteGroup;
                return result;
            }
            set
            {
                // Null sets SiteGroupId to 0, not null. The getter treats both 0 and null as no
                // group.
                this.SiteGroupId = (value != null)
                    ? value.Id
                    : 0;
                this._siteGroup = null; // если в дальнейшем будет вызвано, значение будет подгружено из базы
            }
        }
    }
}
