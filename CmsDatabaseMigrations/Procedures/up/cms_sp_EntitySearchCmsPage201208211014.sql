IF OBJECT_ID(N'dbo.cms_sp_EntitySearchCmsPage', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_EntitySearchCmsPage
go
CREATE PROCEDURE dbo.cms_sp_EntitySearchCmsPage
	@SearchQuery nvarchar(1000) = NULL,
	@IsInAdministrationArea bit = NULL,
	@SiteGroupId int = NULL,
	@SiteId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Et nvarchar(255), @Adm bit, @Pattern nvarchar(1002)
	SET @Et = N'Page'
	SET @Adm = ISNULL(@IsInAdministrationArea, 0)
	SET @Pattern = N'%' + ISNULL(@SearchQuery, N'') + N'%'
	SELECT p.PageId, p.SiteId, p.SiteGroupId, p.SystemLanguageId, p.PublicPageId, p.PageName, p.PageUrl, p.PageTypeKey, p.PageBehaviourTypeKey,
		p.UseFileCache, p.CreatedBy, p.DateCreated, p.LastUpdatedBy, p.DateLastUpdated, p.PageKey, p.TemplateId
	FROM dbo.Pages p
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
	WHERE (p.PageName LIKE @Pattern OR p.PageUrl LIKE @Pattern OR p.PageTitle LIKE @Pattern OR p.PageKeywords LIKE @Pattern OR p.PageDescription LIKE @Pattern)
		AND er.IsDeleted = 0 AND ((@Adm = 1 AND er.IsLatestRevision = 1) OR (@Adm = 0 AND er.IsLatestCompletedRevision = 1 AND er.IsPublished = 1
			AND (er.PublishStartDate IS NULL OR er.PublishStartDate <= GETDATE()) AND (er.PublishEndDate IS NULL OR er.PublishEndDate >= GETDATE())))
		AND (@SiteGroupId IS NULL OR p.SiteGroupId IS NULL OR p.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR p.SiteId IS NULL OR p.SiteId = @SiteId)
	ORDER BY p.PageName
END
go
