IF OBJECT_ID(N'dbo.cms_sp_PageGetActiveRevisions', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageGetActiveRevisions
go
CREATE PROCEDURE dbo.cms_sp_PageGetActiveRevisions
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@EntityType nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Et nvarchar(255)
	DECLARE @Found TABLE (PageId int)
	SET @Et = ISNULL(@EntityType, N'Page')
	INSERT INTO @Found (PageId)
	SELECT p.PageId
	FROM dbo.Pages p
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
	WHERE er.IsDeleted = 0 AND er.IsLatestRevision = 1 AND er.IsLatestCompletedRevision = 0
		AND EXISTS (SELECT 1 FROM dbo.WorkflowHistory h WHERE h.WorkflowId = er.WorkflowId AND h.IsLatestState = 1 AND h.WorkflowState <> 0)
		AND (@SiteGroupId IS NULL OR p.SiteGroupId IS NULL OR p.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR p.SiteId IS NULL OR p.SiteId = @SiteId)
	SELECT p.PageId, p.SiteId, p.SiteGroupId, p.SystemLanguageId, p.PublicPageId, p.PageName, p.PageUrl, p.PageTypeKey, p.PageBehaviourTypeKey,
		p.UseFileCache, p.CreatedBy, p.DateCreated, p.LastUpdatedBy, p.DateLastUpdated, er.PublishStartDate, er.PublishEndDate, ISNULL(p.PageKey, N'') AS PageKey
	FROM @Found x
	INNER JOIN dbo.Pages p ON p.PageId = x.PageId
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
	ORDER BY p.PageId
	SELECT p.PageId, em.EntityMetaId, l.EntityMetaFieldLinkId, f.EntityMetaFieldId, f.MetaFieldName, f.MetaFieldType, em.EntityMetaValue, f.IsSystem
	FROM @Found x
	INNER JOIN dbo.Pages p ON p.PageId = x.PageId
	INNER JOIN dbo.EntityMetas em ON em.EntityId = p.PageId
	INNER JOIN dbo.EntityMetaFieldLinks l ON l.EntityMetaFieldLinkId = em.EntityMetaFieldLinkId AND l.EntityTypeParameter = @Et
	INNER JOIN dbo.EntityMetaFields f ON f.EntityMetaFieldId = l.EntityMetaFieldId
	ORDER BY p.PageId, l.MetaFieldOrder
	SELECT p.PageId, w.WorkflowId, w.Cycle, w.ApproveDateDeadline, w.ReviewDateDeadline, h.WorkflowHistoryId, h.UserGroupId, g.GroupName,
		u.LoginName AS UserName, h.UserId, h.WorkflowState, h.WorkflowData, h.WorkflowDataType, h.IsLatestState, h.Notes,
		h.CreatedBy, h.DateCreated, h.LastUpdatedBy, h.DateLastUpdated
	FROM @Found x
	INNER JOIN dbo.Pages p ON p.PageId = x.PageId
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
	INNER JOIN dbo.Workflows w ON w.WorkflowId = er.WorkflowId
	INNER JOIN dbo.WorkflowHistory h ON h.WorkflowId = w.WorkflowId AND h.IsLatestState = 1
	LEFT JOIN dbo.UserGroups g ON g.UserGroupId = h.UserGroupId
	LEFT JOIN dbo.Users u ON u.UserId = h.UserId
	ORDER BY p.PageId
END
go
