/*
 * Serializable bundle of a CmsContentType, its GenericCmsEntity contents, a Total and a HidePager
 * flag.
 */
using Lannorex.ContentManagementFramework.Domain;
using System;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
    [Serializable]
    public class CmsAdminContentModel
    {
        public CmsContentType ContentType { get; set; }
        public IEnumerable<GenericCmsEntity> Contents { get; set; }
        /// <summary>
        /// Set on its own; nothing here ties it to Contents.
        /// </summary>
        public int Total { get; set; }
        public bool HidePager { get; set; }
    }
}
