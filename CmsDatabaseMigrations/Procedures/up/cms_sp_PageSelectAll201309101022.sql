IF OBJECT_ID(N'dbo.cms_sp_PageSelectAll', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageSelectAll
go
CREATE PROCEDURE dbo.cms_sp_PageSelectAll
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@SystemLanguageId int = NULL,
	@PageLevel int = NULL,
	@EntityType nvarchar(255) = NULL,
	@IsInAdministrationArea bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Et nvarchar(255), @Adm bit
	SET @Et = ISNULL(@EntityType, N'Page')
	SET @Adm = ISNULL(@IsInAdministrationArea, 0)
	SELECT p.PageId, p.SiteId, p.SiteGroupId, p.SystemLanguageId, p.PublicPageId, p.PageName, p.PageUrl, p.PageTypeKey, p.PageBehaviourTypeKey,
		p.UseFileCache, p.CreatedBy, p.DateCreated, p.LastUpdatedBy, p.DateLastUpdated, p.PageKey, p.TemplateId, (SELECT TOP 1 pp.PageId FROM dbo.Pages pp INNER JOIN dbo.EntityRevisions pr ON pr.EntityId = pp.PageId AND pr.EntityTypeParameter = @Et
			WHERE pp.PublicPageId = p.ParentPageId ORDER BY CASE WHEN @Adm = 1 THEN pr.IsLatestRevision ELSE pr.IsLatestCompletedRevision END DESC, pp.PageId DESC) AS ParentPageId,
		p.PageLevel, p.PageOrder, p.IsVisible, cu.LoginName AS UserCreatedBy, lu.LoginName AS UserLastUpdatedBy,
		er.IsPublished, er.PublishStartDate, er.PublishEndDate, er.IsLatestRevision, er.IsLatestCompletedRevision, er.IsDeleted, er.WorkflowId,
		(SELECT COUNT(*) FROM dbo.Pages c INNER JOIN dbo.EntityRevisions cr ON cr.EntityId = c.PageId AND cr.EntityTypeParameter = @Et
			WHERE c.ParentPageId = p.PublicPageId AND cr.IsLatestRevision = 1 AND cr.IsDeleted = 0) AS ChildrenCount,
		t.TemplateId AS Template_TemplateId, t.TemplateName AS Template_TemplateName, t.DefaultRegionId AS Template_DefaultRegionId
	FROM dbo.Pages p
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
	LEFT JOIN dbo.Templates t ON t.TemplateId = p.TemplateId
	LEFT JOIN dbo.Users cu ON cu.UserId = p.CreatedBy
	LEFT JOIN dbo.Users lu ON lu.UserId = p.LastUpdatedBy
	WHERE er.IsDeleted = 0 AND ((@Adm = 1 AND er.IsLatestRevision = 1) OR (@Adm = 0 AND er.IsLatestCompletedRevision = 1 AND er.IsPublished = 1
			AND (er.PublishStartDate IS NULL OR er.PublishStartDate <= GETDATE()) AND (er.PublishEndDate IS NULL OR er.PublishEndDate >= GETDATE())))
		AND (@SiteGroupId IS NULL OR p.SiteGroupId IS NULL OR p.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR p.SiteId IS NULL OR p.SiteId = @SiteId)
		AND (@SystemLanguageId IS NULL OR p.SystemLanguageId IS NULL OR p.SystemLanguageId = @SystemLanguageId)
		AND (@PageLevel IS NULL OR p.PageLevel <= @PageLevel)
	ORDER BY p.PageLevel, p.PageOrder, p.PublicPageId
END
go
