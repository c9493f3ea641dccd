/*
 * Gathers revisions across every ICmsEntityRevisionService registered with the locator, so callers
 * get the draft, active or approved revisions of all revisionable entity types in one flattened
 * sequence.
 */
#region references

using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	[ComVisible(false)]
	public class CmsEntityRevisionServiceFacade
	{
		/// <summary>
		/// Read anew on each call, so the services come from the locator's registrations at that
		/// moment.
		/// </summary>
		private IEnumerable<ICmsEntityRevisionService> Services
		{
			get
			{
				return DependencyServiceLocator.Current.GetAllInstances<ICmsEntityRevisionService>();
			}
		}

		[ComVisible(false)]
		public IEnumerable<CmsRevisionableEntityObject> FindAllDraftRevisions(
            SiteAwareCategory siteAwareCategory = SiteAwareCategory.Site)
		{
            // SelectMany is deferred: the per-service queries run only when the result is
            // enumerated, and again on each enumeration.
            return Services.SelectMany(e => e.FindAllDraftRevisions(siteAwareCategory));
		}

		[ComVisible(false)]
		public IEnumerable<CmsRevisionableEntityObject> FindAllActiveRevisions(
            SiteAwareCategory siteAwareCategory = SiteAwareCategory.Site)
		{
            return Services.SelectMany(e => e.FindAllActiveRevisions(siteAwareCategory)); 
		}

		[ComVisible(false)]
		public IEnumerable<CmsRevisionableEntityObject> FindAllApprovedRevisions(
            SiteAwareCategory siteAwareCategory = SiteAwareCategory.Site)
		{
            return Services.SelectMany(e => e.FindAllApprovedRevisions(siteAwareCategory));
		}
	}
}
