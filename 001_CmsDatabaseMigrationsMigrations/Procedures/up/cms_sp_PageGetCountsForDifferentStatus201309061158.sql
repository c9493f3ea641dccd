IF OBJECT_ID(N'dbo.cms_sp_PageGetCountsForDifferentStatus', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageGetCountsForDifferentStatus
go
CREATE PROCEDURE dbo.cms_sp_PageGetCountsForDifferentStatus
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@ContentType nvarchar(255) = NULL,
	@ParentPageId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Et nvarchar(255), @ParentPublicId int
	SET @Et = ISNULL(@ContentType, N'Page')
	SELECT @ParentPublicId = PublicPageId FROM dbo.Pages WHERE PageId = @ParentPageId
	SELECT 0 AS Id,
		ISNULL(SUM(CASE WHEN er.IsLatestRevision = 1 THEN 1 ELSE 0 END), 0) AS [All],
		ISNULL(SUM(CASE WHEN er.IsLatestRevision = 1 AND er.IsLatestCompletedRevision = 0 THEN 1 ELSE 0 END), 0) AS Drafts,
		ISNULL(SUM(CASE WHEN er.IsLatestCompletedRevision = 1 AND er.IsPublished = 1 THEN 1 ELSE 0 END), 0) AS Published
	FROM dbo.Pages p
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
	WHERE er.IsDeleted = 0
		AND (@ParentPublicId IS NULL OR p.ParentPageId = @ParentPublicId)
		AND (@SiteGroupId IS NULL OR p.SiteGroupId IS NULL OR p.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR p.SiteId IS NULL OR p.SiteId = @SiteId)
END
go
