/*
 * Holds a hostname and a chosen site ID for an admin form, with both marked required for model
 * validation, and offers every site as the list to choose from.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using System.Runtime.InteropServices;
namespace Lannorex.ContentManagementFramework.Administration.Models
{
    [Serializable]
    [ComVisible(false)]
    public class CmsAdminDomainModel
    {
        [ComVisible(false)]
        [Required]
        public string Hostname { [ComVisible(false)]get; [ComVisible(false)]set; }

        /// <summary>
        /// SiteId is nullable, so an unselected site binds to null and Required rejects it, where a
        /// plain int would bind to 0.
        /// </summary>
        [ComVisible(false)]
        [Required]
        public int? SiteId { [ComVisible(false)]get; [ComVisible(false)]set; }

        [ComVisible(false)]
        public IEnumerable<CmsSite> AllSites
        {
            [ComVisible(false)]
            get
            {
                // Each read builds a new service and calls FindAll again, and nothing is cached.
                var siteService = new CmsSiteService();
                var sites = siteService.FindAll();
                return sites;
            }
        }
    }
}
