/*
 * Adds publication settings to site entities: an on/off flag plus an optional time window.
 * DatePublished resolves the effective start, falling back to the creation date, and
 * IsCurrentlyPublished combines the flag with that start and the optional end to decide visibility
 * at the moment of the call.
 */
using System;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
    /// <summary>
    /// Базовый объекта, содержащего публикуемые типы
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class CmsPublishedEntityObject : CmsSiteEntityObject, IPublishedEntityObject
    {

        #region IPublishedEntityObject

        ///<summary>
        /// Дата и время начала публикации
        ///</summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public DateTime? PublishStartDate { [System.Runtime.InteropServices.ComVisible(false)]get; [System.Runtime.InteropServices.ComVisible(false)]set; }

        ///<summary>
        /// Дата и время окончания публикации
        ///</summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public DateTime? PublishEndDate { [System.Runtime.InteropServices.ComVisible(false)]get; [System.Runtime.InteropServices.ComVisible(false)]set; }

        ///<summary>
        /// Видимость на сайте
        ///</summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public bool IsPublished { [System.Runtime.InteropServices.ComVisible(false)]get; [System.Runtime.InteropServices.ComVisible(false)]set; }

        /// <summary>
        /// Видимость на сайте (с учетом установленных дат публикации)
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        [System.Runtime.InteropServices.ComVisible(false)]
        public bool IsCurrentlyPublished
        {
            [System.Runtime.InteropServices.ComVisible(false)]
            get
            {
                // DateTime.Now gives local time, and the comparisons ignore DateTime.Kind, so
                // stored dates are taken as local.
                var now = DateTime.Now;
                // Both bounds are inclusive and a missing end means no upper limit; e.g. start
                // 10:00, no end, flag set: at 09:59 false, at 10:00 true.
                return IsPublished ? (now >= this.DatePublished && now <= PublishEndDate.GetValueOrDefault(DateTime.MaxValue)) : false;
            }
        }

        /// <summary>
        /// Дата публикации
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        [System.Runtime.InteropServices.ComVisible(false)]
        public DateTime DatePublished
        {
            [System.Runtime.InteropServices.ComVisible(false)]
            get
            {
                // Without an explicit start, publication counts from DateCreated, so a flagged
                // entity with no dates is visible from its creation time on.
                return PublishStartDate.HasValue ? PublishStartDate.Value : DateCreated;
            }
        }

        #endregion
    }
}
