/*
 * Builds one CmsPageContainer from the result sets of a multi-result stored procedure, one row per
 * call, with the same container handed back in each time and index giving the current result set.
 * Rows of result 0 each add a CmsPage. Rows of result 1 attach entity meta values to pages already
 * loaded, matched by PageId. Rows of result 2, accepted only for cms_sp_PageGetActiveRevisions,
 * attach a workflow and one history entry. Result sets must therefore arrive in order, so that
 * pages exist before their metas and workflows are looked up.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    public class CmsPageContainerDataMapper : BaseSqlEntityDataMapper<CmsPageContainer, int>
    {
        /// <summary>
        /// Returns the container it was given, or a new one when given null, so rows build up only
        /// if the caller passes the returned value back in as stepEntity on the next call.
        /// </summary>
        public override CmsPageContainer MapFromMulti(string sp, SqlDataReader reader, CmsPageContainer stepEntity, int index)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(reader, "reader");

            // The first row of the first result set normally arrives with no container yet, so one
            // is created here and returned.
            if (stepEntity == null)
            {
                stepEntity = new CmsPageContainer();
            }
            // Result set 0 holds one row per page; each row becomes one CmsPage.
            if (index == 0)
            {
                var page = new CmsPage();
                page.Id = reader.GetInt32(reader.GetOrdinal("PageId"));
                // Nullable columns are checked with IsDBNull first because GetInt32 and
                // GetDateTime cannot read a database null; a NULL SiteId becomes a null int? here.
                page.SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("SiteId"));
                page.SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("SiteGroupId"));
                page.SystemLanguageId = reader.IsDBNull(reader.GetOrdinal("SystemLanguageId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("SystemLanguageId"));
                page.PublicPageId = reader.GetInt32(reader.GetOrdinal("PublicPageId"));
                page.PageName = reader.GetString(reader.GetOrdinal("PageName"));
                page.PageUrl = reader.GetString(reader.GetOrdinal("PageUrl"));
                page.PageTypeKey = reader.GetInt32(reader.GetOrdinal("PageTypeKey"));
                page.PageBehaviourTypeKey = reader.GetInt32(reader.GetOrdinal("PageBehaviourTypeKey"));
                page.UseFileCache = reader.GetBoolean(reader.GetOrdinal("UseFileCache"));
                page.CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy"));
                page.DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated"));
                page.LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy"));
                page.DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated"));
                page.PublishStartDate = reader.IsDBNull(reader.GetOrdinal("PublishStartDate")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("PublishStartDate"));
                page.PublishEndDate = reader.IsDBNull(reader.GetOrdinal("PublishEndDate")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("PublishEndDate"));
                page.PageKey = reader.GetString(reader.GetOrdinal("PageKey"));

                var item = page;

                // The first page starts a one-element array; later pages are appended with Concat
                // and the result replaces the collection, so three rows in result 0 give three
                // pages in row order.
                if (stepEntity.Pages == null)
                {
                    stepEntity.Pages = new[] { item };
                }
                else
                {
                    stepEntity.Pages = stepEntity.Pages.Concat(new[] { item }).ToList();
                }
            }
            else if (index == 1)
            {
                // Result set 1 holds one row per meta value, keyed to its page by PageId.
                var pageId = reader.GetInt32(reader.GetOrdinal("PageId"));
                var page = stepEntity.Pages.FirstOrDefault(p => p.Id == pageId);
                // A row whose PageId matches no page from result set 0 is silently skipped rather
                // than failing.
                if (page != null)
                {
                    //teoretically, it's possible that no entity meta exists in the content tables.
                    if (!page.IsMetaInformationLoaded)
                    {
                        page.EntityMetaInformation = new Domain.Special.CmsEntityMetaInformation();
                    }
                    var metas =
                        page.EntityMetaInformation.Metas;
                    // The meta, its field link and its field are all built from the same row;
                    // nothing is shared between rows, so two values naming the same field get
                    // separate field objects.
                    var meta = new CmsEntityMeta();
                    meta.Id = reader.GetInt32(reader.GetOrdinal("EntityMetaId"));
                    // EntityId is taken from the PageId column of this row.
                    meta.EntityId = page.Id;
                    var fieldLink = new CmsEntityMetaFieldLink();
                    fieldLink.Id = reader.GetInt32(reader.GetOrdinal("EntityMetaFieldLinkId"));
                    var field = new CmsEntityMetaField();
                    field.Id = reader.GetInt32(reader.GetOrdinal("EntityMetaFieldId"));
                    field.MetaFieldName = reader.GetString(reader.GetOrdinal("MetaFieldName"));
                    field.MetaFieldType = reader.GetString(reader.GetOrdinal("MetaFieldType"));
                    fieldLink.EntityMetaField = field;
                    meta.EntityMetaFieldLink = fieldLink;
                    meta.EntityMetaValue = reader.GetString(reader.GetOrdinal("EntityMetaValue"));
                    // The IsSystem column is what fills IsDefault.
                    meta.IsDefault = reader.GetBoolean(reader.GetOrdinal("IsSystem"));
                    metas.Add(meta);
                }
            }
            else if (sp.Equals("cms_sp_PageGetActiveRevisions", StringComparison.OrdinalIgnoreCase))
            {
                // Result set 2 holds the active revision's workflow and its history row for each
                // page.
                if (index == 2)
                {
                    var pageId = reader.GetInt32(reader.GetOrdinal("PageId"));
                    var page = stepEntity.Pages.FirstOrDefault(p => p.Id == pageId);
                    if (page != null)
                    {
                        var workflow = new CmsWorkflow();
                        workflow.Id = reader.GetGuid(reader.GetOrdinal("WorkflowId"));
                        workflow.Cycle = reader.GetInt32(reader.GetOrdinal("Cycle"));
                        workflow.ApproveDateDeadline = reader.IsDBNull(reader.GetOrdinal("ApproveDateDeadline")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("ApproveDateDeadline"));
                        workflow.ReviewDateDeadline = reader.IsDBNull(reader.GetOrdinal("ReviewDateDeadline")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("ReviewDateDeadline"));
                        // The workflow replaces any workflow already on the page, so when two rows
                        // share a PageId the later row wins.
                        page.Workflow = workflow;

                        var workflowHistory = new CmsWorkflowHistory();
                        workflowHistory.Id = reader.GetInt32(reader.GetOrdinal("WorkflowHistoryId"));
                        workflowHistory.WorkflowId = page.WorkflowId.Value;
                        workflowHistory.UserGroupId = reader.IsDBNull(reader.GetOrdinal("UserGroupId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("UserGroupId"));
                        workflowHistory.AssignedUserGroup = !reader.IsDBNull(reader.GetOrdinal("GroupName")) ? reader.GetString(reader.GetOrdinal("GroupName")) : null;
                        workflowHistory.AssignedUser = !reader.IsDBNull(reader.GetOrdinal("UserName")) ? reader.GetString(reader.GetOrdinal("UserName")) : null;
                        workflowHistory.UserId = reader.IsDBNull(reader.GetOrdinal("UserId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("UserId"));
                        workflowHistory.WorkflowState = reader.GetInt32(reader.GetOrdinal("WorkflowState"));
                        workflowHistory.WorkflowData = !reader.IsDBNull(reader.GetOrdinal("WorkflowData")) ? reader.GetString(reader.GetOrdinal("WorkflowData")) : null;
                        workflowHistory.WorkflowDataType = !reader.IsDBNull(reader.GetOrdinal("WorkflowDataType")) ? reader.GetString(reader.GetOrdinal("WorkflowDataType")) : null;
                        workflowHistory.IsLatestState = reader.GetBoolean(reader.GetOrdinal("IsLatestState"));
                        workflowHistory.Notes = !reader.IsDBNull(reader.GetOrdinal("Notes")) ? reader.GetString(reader.GetOrdinal("Notes")) : null;
                        workflowHistory.CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy"));
                        workflowHistory.DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated"));
                        workflowHistory.LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy"));
                        workflowHistory.DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated"));

                        // History is set to a new one-element list, not appended, so each page
                        // ends with exactly the history row that was read last for it.
                        page.Workflow.WorkflowHistory = new[] { workflowHistory }.ToList();

                    }
                }
                else
                {
                    // For cms_sp_PageGetActiveRevisions, an index of 3 or more is rejected, and
                    // the message reports the index that was received.
                    throw new InvalidOperationException(String.Format("Stored procedure {0} can't return more than {1} result", sp, index));
                }
            }
            else
            {
                // Any other procedure that returns a third result set stops here; for example,
                // index 2 with a procedure other than cms_sp_PageGetActiveRevisions throws.
                throw new InvalidOperationException(String.Format("Stored procedure {0} can't return more than {1} result", sp, index));
            }
            // The same instance goes back to the caller, carrying everything read so far.
            return stepEntity;
        }
    }
}
