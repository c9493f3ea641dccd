/*
 * Represents one region of a page template and loads its controls and its parent template on first
 * read through business service facades, keeping the results in private fields. RegionControls
 * queries controls whose TemplateRegionId equals this region's Id. Template loads by TemplateId
 * only when that Id is non-zero. HasControls reports whether the control list is already loaded or
 * assigned without triggering the query. The Template setter keeps TemplateId in step with the
 * assigned object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
    /// <summary>
    /// Регион шаблона страницы. Неизменяемый объект.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class CmsTemplateRegion : Int32EntityObject
    {
        /// <summary>
        /// Регион страницы.
        /// </summary>
        private IEnumerable<CmsPageControl> _regionControls;

        /// <summary>
        /// Шаблон страницы.
        /// </summary>
        private CmsTemplate _template;

        /// <summary>
        /// Регион страницы.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        [ComVisible(false)]
        public IEnumerable<CmsPageControl> RegionControls
        {
            [ComVisible(false)]
            get
            {
                // A null field means the list has not been loaded yet. An empty result is still a
                // non-null list, so a region with no controls is queried only once.
                if (_regionControls == null)
                {
                    var controlFacade = new BusinessServiceFacade<CmsPageControl, Int32>();
                    // ToList runs the query right away, so later reads reuse the same list instead
                    // of querying again.
                    _regionControls = controlFacade.Find(p => p.TemplateRegionId == Id).ToList();
                }

                return _regionControls;
            }
            [ComVisible(false)]
            set
            {
                // Assigning null is ignored, so it cannot clear the cache to force a reload. A
                // non-null value is copied into a new list.
                if (value != null)
                {
                    _regionControls = value.ToList();
                }
            }
        }

        /// <summary>
        /// Регион содержит инициализированную коллекцию <see cref="RegionControls"/> .
        /// </summary>
        [XmlIgnore]
        [ScriptIgnore]
        [ComVisible(false)]
        public bool HasControls
        {
            // Reads the field directly, so the check never triggers the query that the
            // RegionControls getter would run.
            [ComVisible(false)]
            get { return _regionControls != null; }
        }

        /// <summary>
        /// Идентификатор шаблона.
        /// </summary>
        [ComVisible(false)]
        public virtual Int32 TemplateId { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Наименование региона.
        /// </summary>
        [ComVisible(false)]
        public virtual String TemplateRegionName { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Шаблон.
        /// </summary>
        [XmlIgnore]
        [ScriptIgnore]
        [ComVisible(false)]
        public CmsTemplate Template
        {
            [ComVisible(false)]
            get
            {
                if (_template == null)
                {
                    // A TemplateId of 0 means no template. The getter then returns null without a
                    // query and checks again on each later read.
                    if (TemplateId != default(Int32))
                    {
                        var templateFacade = new BusinessServiceFacade<CmsTemplate, Int32>();
                        if (templateFacade != null)
                        {
                            _template = templateFacade.FindOne(TemplateId);
                        }
                    }
                }

                return _template;
            }
            [ComVisible(false)]
            set
            {
                // Assigning null resets TemplateId to 0, so the getter afterwards returns null
                // instead of loading a template.
                TemplateId = value != null ? value.Id : default(Int32);
                _template = value;
            }
        }

        /// <summary>
        /// Параметр для поиска репозитория для объекта
        /// </summary>
        [ComVisible(false)]
        public override string TypeParameter
        {
            [ComVisible(false)]
            get { return "TemplateRegion"; }
        }
    }
}
