IF OBJECT_ID(N'dbo.cms_sp_PageSelectAllByPageKey', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageSelectAllByPageKey
go
CREATE PROCEDURE dbo.cms_sp_PageSelectAllByPageKey
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@IsInAdministrationArea bit = NULL,
	@PageKey nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Et nvarchar(255), @Adm bit
	SET @Et = N'Page'
	SET @Adm = ISNULL(@IsInAdministrationArea, 0)
	SELECT p.PageId, p.SiteId, p.SiteGroupId, p.SystemLanguageId, p.PublicPageId, p.PageName, p.PageUrl, p.PageTypeKey, p.PageBehaviourTypeKey,
		p.UseFileCache, p.CreatedBy, p.DateCreated, p.LastUpdatedBy, p.DateLastUpdated, p.PageKey, p.TemplateId
	FROM dbo.Pages p
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
	WHERE p.PageKey = @PageKey
		AND er.IsDeleted = 0 AND ((@Adm = 1 AND er.IsLatestRevision = 1) OR (@Adm = 0 AND er.IsLatestCompletedRevision = 1 AND er.IsPublished = 1
			AND (er.PublishStartDate IS NULL OR er.PublishStartDate <= GETDATE()) AND (er.PublishEndDate IS NULL OR er.PublishEndDate >= GETDATE())))
		AND (@SiteGroupId IS NULL OR p.SiteGroupId IS NULL OR p.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR p.SiteId IS NULL OR p.SiteId = @SiteId)
	ORDER BY p.PageOrder, p.PageId
END
go
