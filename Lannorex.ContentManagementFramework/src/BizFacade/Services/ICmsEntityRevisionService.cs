#region references

using System;
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Special;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Revision and workflow operations of one revisionable content type, reached by its key (e.g.
	/// "Page").
	/// </summary>
	public interface ICmsEntityRevisionService
	{
		IEnumerable<CmsRevisionableEntityObject> FindAllDraftRevisions(SiteAwareCategory siteAwareCategory);

		IEnumerable<CmsRevisionableEntityObject> FindAllActiveRevisions(SiteAwareCategory siteAwareCategory);

		IEnumerable<CmsRevisionableEntityObject> FindAllApprovedRevisions(SiteAwareCategory siteAwareCategory);

		void StartWorkflow(int entityId, DateTime? approvalDeadlineDate, DateTime? reviewDeadlineDate);

		void Withdraw(int entityId);

		void Remove(int id);
	}
}
