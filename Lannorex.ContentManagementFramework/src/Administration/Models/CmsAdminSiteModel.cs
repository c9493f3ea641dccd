/*
 * Carries the site create, edit and clone form: a validated name and URL, the site group, the
 * chosen user ids and the site to clone from, plus user and site lists for display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.BusinessService;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	[Serializable]
	public class CmsAdminSiteModel
	{
		public int Id { get; set; }

		public int SiteGroupId { get; set; }

		[Required(ErrorMessage = @"Please enter site name")]
		public string SiteName { get; set; }

		[Required(ErrorMessage = @"Please enter website url")]
		public string SiteUrl { get; set; }

		public IList<int> SelectedUsers { get; set; }

		public int SiteToCloneId { get; set; }

		public bool IsCloneMode { get; set; }

		public IEnumerable<CmsUser> AssignedUsers { get; set; }

		public IEnumerable<CmsUser> AllUsers { get; set; }

		public IEnumerable<CmsSiteGroup> SiteGroups
		{
			// Builds a new facade and queries all site groups on every read, so each repeated read
			// calls the service again.
			get
			{
				var service = new BusinessServiceFacade<CmsSiteGroup, int>();
				return service.FindAll();
			}
		}

		public IEnumerable<CmsSite> AllSites
		{
			get
			{
				var service = new CmsSiteService();
				var sites = service.FindAll();
				return sites;
			}
		}

		public CmsSiteProperties ConvertToSiteProperties()
		{
			// Only the URL is copied over; name, group and users are not part of the returned
			// properties.
			return new CmsSiteProperties
			{
				SiteUrl = SiteUrl
			};
		}
	}
}
