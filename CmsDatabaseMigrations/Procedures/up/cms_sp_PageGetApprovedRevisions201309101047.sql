IF OBJECT_ID(N'dbo.cms_sp_PageGetApprovedRevisions', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageGetApprovedRevisions
go
CREATE PROCEDURE dbo.cms_sp_PageGetApprovedRevisions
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
	WHERE er.IsDeleted = 0 AND er.IsLatestCompletedRevision = 1 AND er.WorkflowId IS NOT NULL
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
END
go
