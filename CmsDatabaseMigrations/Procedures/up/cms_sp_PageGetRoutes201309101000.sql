IF OBJECT_ID(N'dbo.cms_sp_PageGetRoutes', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageGetRoutes
go
CREATE PROCEDURE dbo.cms_sp_PageGetRoutes
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@SystemLanguageId int = NULL,
	@PageType nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Et nvarchar(255), @Adm bit
	SET @Et = ISNULL(@PageType, N'Page')
	SET @Adm = 0
	SELECT p.PageId, p.SiteId, p.SiteGroupId, p.SystemLanguageId, p.PublicPageId, p.PageName, p.PageUrl, p.PageTypeKey, p.PageBehaviourTypeKey,
		p.UseFileCache, p.CreatedBy, p.DateCreated, p.LastUpdatedBy, p.DateLastUpdated, p.PageKey, p.TemplateId
	FROM dbo.Pages p
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
	WHERE er.IsDeleted = 0 AND ((@Adm = 1 AND er.IsLatestRevision = 1) OR (@Adm = 0 AND er.IsLatestCompletedRevision = 1 AND er.IsPublished = 1
			AND (er.PublishStartDate IS NULL OR er.PublishStartDate <= GETDATE()) AND (er.PublishEndDate IS NULL OR er.PublishEndDate >= GETDATE())))
		AND (@SiteGroupId IS NULL OR p.SiteGroupId IS NULL OR p.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR p.SiteId IS NULL OR p.SiteId = @SiteId)
		AND (@SystemLanguageId IS NULL OR p.SystemLanguageId IS NULL OR p.SystemLanguageId = @SystemLanguageId)
	ORDER BY p.PageUrl
END
go
