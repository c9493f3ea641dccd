IF OBJECT_ID(N'dbo.cms_sp_PageGetDraftRevisions', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageGetDraftRevisions
go
CREATE PROCEDURE dbo.cms_sp_PageGetDraftRevisions
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@ContentType nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Et nvarchar(255), @Adm bit
	SET @Et = ISNULL(@ContentType, N'Page')
	SET @Adm = 1
	SELECT p.PageId, p.SiteId, p.SiteGroupId, p.SystemLanguageId, p.PublicPageId, p.PageName, p.PageUrl, p.PageTypeKey, p.PageBehaviourTypeKey,
		p.UseFileCache, p.CreatedBy, p.DateCreated, p.LastUpdatedBy, p.DateLastUpdated, p.PageKey, p.TemplateId
	FROM dbo.Pages p
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
	WHERE er.IsDeleted = 0 AND er.IsLatestRevision = 1 AND er.IsLatestCompletedRevision = 0
		AND NOT EXISTS (SELECT 1 FROM dbo.WorkflowHistory h WHERE h.WorkflowId = er.WorkflowId AND h.IsLatestState = 1 AND h.WorkflowState <> 0)
		AND (@SiteGroupId IS NULL OR p.SiteGroupId IS NULL OR p.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR p.SiteId IS NULL OR p.SiteId = @SiteId)
	ORDER BY p.DateCreated DESC
END
go
