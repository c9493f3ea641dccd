/*
 * Gives CMS entities a language: the persisted SystemLanguageId is the key, and SystemLanguage
 * loads the matching CmsSystemLanguage through a BusinessServiceFacade on first read and keeps it
 * in a private field.
 */
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
    /// <summary>
    /// Базовый объекта, содержащего локализованные данные
    /// </summary>
    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class CmsLocalizedEntityObject : CmsPublishedEntityObject, ILocalizedEntityObject
    {
        #region isolated storage

        /// <summary>
        /// Cached language; stays null until a lookup finds a language, and is reset by every
        /// assignment.
        /// </summary>
        private CmsSystemLanguage _systemLanguage;

        #endregion

        #region ILocalizedEntityObject

        ///<summary>
        /// Код языка
        ///</summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual int? SystemLanguageId { [System.Runtime.InteropServices.ComVisible(false)]get; [System.Runtime.InteropServices.ComVisible(false)]set; }

        ///<summary>
        /// Язык
        ///</summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        [System.Xml.Serialization.XmlIgnore]
        [System.Runtime.InteropServices.ComVisible(false)]
        public CmsSystemLanguage SystemLanguage
        {
            [System.Runtime.InteropServices.ComVisible(false)]
            get
            {
                // Both a missing Id and Id 0 mean no language, so null is returned without a
                // lookup.
                if (_systemLanguage == null && SystemLanguageId.HasValue && SystemLanguageId != 0)
                {
                    var serviceFacade = new BusinessServiceFacade<CmsSystemLanguage, int>();
                    if (serviceFacade != null)
                        _systemLanguage = serviceFacade.FindOne((int)SystemLanguageId);
                }
                return _systemLanguage;
            }
            [System.Runtime.InteropServices.ComVisible(false)]
            set
            {
                // A null language is stored as Id 0; the cache is cleared rather than set, so the
                // next read fetches the language by Id.
                SystemLanguageId = value != null ? value.Id : 0;
                _systemLanguage = null;
            }
        }

        #endregion

    }
}
