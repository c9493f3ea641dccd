/*
 * Represents one control placed on a CMS page. Integer keys tie it to a page, a template region
 * and an optional module, and further fields hold its type key, view and model values, content id
 * and order. The navigation properties load their related entities on first use through a
 * BusinessServiceFacade lookup by those keys and cache the result, while their setters write the
 * key back. Read-only members turn the stored type key into an enum and its description, and these
 * are left out of XML and script serialization.
 */
using System;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Web.Script.Serialization;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
    [Serializable]    
    public class CmsPageControl : CmsTrackingEntityObject
    {
        #region Variables

        private CmsPage _page = null;
        private CmsTemplateRegion _templateRegion = null;
        private CmsModule _module = null;

        #endregion

        #region Properties

        /// <summary>
        /// Converts the stored integer with Enum.ToObject; a key with no matching enum member still
        /// gives a value, just an unnamed one.
        /// </summary>
        [XmlIgnore]
        [ScriptIgnore]
        public PageControlTypeKind CommonPageControlType
        {
            get { return (PageControlTypeKind)Enum.ToObject(typeof(PageControlTypeKind), PageControlTypeKey); }
        }

        [XmlIgnore]
        [ScriptIgnore]
        public string PageControlTypeDescription
        {
            get { return CommonPageControlType.GetDescription(); }
        }

        /// <summary>
        /// Excluded only from script serialization, so unlike the members above it still appears in
        /// XML output.
        /// </summary>
        [ScriptIgnore]
        public string PageControlContent { get; set; }

        #endregion

        #region Prop
        public virtual int PageId { get; set; }
        public virtual int TemplateRegionId { get; set; }
        public virtual int? ModuleId { get; set; }
        public virtual int PageControlTypeKey { get; set; }
        public virtual string PageControlViewValue { get; set; }
        public virtual string PageControlModelValue { get; set; }
        public virtual int? PageControlContentId { get; set; }
        public virtual int PageControlOrder { get; set; }
        public virtual string AdminCaption { get; set; }
        #endregion
        #region Associations

        [XmlIgnore]
        [ScriptIgnore]
        public CmsPage Page
        {
            get
            {
                // Loaded on first access only when PageId is nonzero; with PageId 0 this returns
                // null. A lookup that finds nothing leaves the cache null, so the next get queries
                // again.
                if ( _page == null )
                {
                    if ( PageId != 0 )
                    {
                        var serviceFacade = new BusinessServiceFacade<CmsPage, int>();
                        if ( serviceFacade != null )
                        {
                            _page = serviceFacade.FindOne( PageId );
                        }
                    }
                }
                return _page;
            }
            set
            {
                // Keeps PageId in step with the assigned page, using 0 for null so the getter
                // makes no lookup.
                PageId = value != null
                             ? value.Id
                             : 0;
                _page = value;
            }
        }

        [XmlIgnore]
        [ScriptIgnore]
        public CmsTemplateRegion TemplateRegion
        {
            get
            {
                // Same lazy pattern as Page: a TemplateRegionId of 0 means no region and returns
                // null without a lookup.
                if ( _templateRegion == null )
                {
                    if ( TemplateRegionId != 0 )
                    {
                        var serviceFacade = new BusinessServiceFacade<CmsTemplateRegion, int>();
                        if ( serviceFacade != null )
                        {
                            _templateRegion = serviceFacade.FindOne( TemplateRegionId );
                        }
                    }
                }
                return _templateRegion;
            }
            set
            {
                TemplateRegionId = value != null
                                       ? value.Id
                                       : 0;
                _templateRegion = null;
            }

        }

        [XmlIgnore]
        [ScriptIgnore]
        public CmsModule Module
        {
            get
            {
                // A null or zero ModuleId both mean no module, so no lookup is made and null is
                // returned.
                if ( _module == null && ModuleId != null && ModuleId != 0 )
                {
                    var serviceFacade = new BusinessServiceFacade<CmsModule, int>();
                    if ( serviceFacade != null )
                    {
                        _module = serviceFacade.FindOne( ModuleId ?? default( int ) );
                    }
                }
                return _module;
            }

            set
            {
                ModuleId = value != null
                           ? value.Id
                           : default( int? );
                _module = null;
            }
        }

        #endregion

        #region Misc

        /// <summary>
        /// Constant for this entity type, overriding the base class value.
        /// </summary>
        public override string TypeParameter
        {
            get { return "PageControl"; }
        }

        #endregion
    }
}
