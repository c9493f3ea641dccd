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
	DECLARE @Et nvarchar(255), @ParentPublicId int, @Step int
	DECLARE @Family TABLE (PublicPageId int, Depth int)
	SET @Et = ISNULL(@ContentType, N'Page')
	SELECT @ParentPublicId = PublicPageId FROM dbo.Pages WHERE PageId = @ParentPageId
	-- the given page and the pages under it, at every level
	INSERT INTO @Family (PublicPageId, Depth) SELECT @ParentPublicId, 0 WHERE @ParentPublicId IS NOT NULL
	SET @Step = 0
	WHILE EXISTS (SELECT 1 FROM @Family f WHERE f.Depth = @Step)
	BEGIN
		INSERT INTO @Family (PublicPageId, Depth)
		SELECT DISTINCT p.PublicPageId, @Step + 1
		FROM dbo.Pages p
		WHERE p.ParentPageId IN (SELECT f.PublicPageId FROM @Family f WHERE f.Depth = @Step)
			AND p.PublicPageId NOT IN (SELECT f.PublicPageId FROM @Family f)
		SET @Step = @Step + 1
	END
	SELECT 0 AS Id,
		ISNULL(SUM(CASE WHEN er.IsLatestRevision = 1 THEN 1 ELSE 0 END), 0) AS [All],
		ISNULL(SUM(CASE WHEN er.IsLatestRevision = 1 AND er.IsLatestCompletedRevision = 0 THEN 1 ELSE 0 END), 0) AS Drafts,
		ISNULL(SUM(CASE WHEN er.IsLatestCompletedRevision = 1 AND er.IsPublished = 1 THEN 1 ELSE 0 END), 0) AS Published
	FROM dbo.Pages p
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
	WHERE er.IsDeleted = 0
		AND (@ParentPublicId IS NULL OR p.PublicPageId IN (SELECT f.PublicPageId FROM @Family f))
		AND (@SiteGroupId IS NULL OR p.SiteGroupId IS NULL OR p.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR p.SiteId IS NULL OR p.SiteId = @SiteId)
END
go
