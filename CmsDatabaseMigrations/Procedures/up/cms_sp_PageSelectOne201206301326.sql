IF OBJECT_ID(N'dbo.cms_sp_PageSelectOne', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageSelectOne
go
CREATE PROCEDURE dbo.cms_sp_PageSelectOne
	@Id int = NULL,
	@PublicPageId int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@SystemLanguageId int = NULL,
	@PageEntityType nvarchar(255) = NULL,
	@PageControlType nvarchar(255) = NULL,
	@IsInAdministrationArea bit = NULL,
	@PageKey nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Et nvarchar(255), @Adm bit, @FoundId int
	SET @Et = ISNULL(@PageEntityType, N'Page')
	SET @Adm = ISNULL(@IsInAdministrationArea, 1)
	IF @Id IS NOT NULL AND @Id > 0
		SET @FoundId = @Id
	ELSE
		SELECT TOP 1 @FoundId = p.PageId
		FROM dbo.Pages p
		INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
		WHERE ((@PublicPageId IS NOT NULL AND p.PublicPageId = @PublicPageId) OR (@PublicPageId IS NULL AND @PageKey IS NOT NULL AND p.PageKey = @PageKey))
			AND er.IsDeleted = 0 AND ((@Adm = 1 AND er.IsLatestRevision = 1) OR (@Adm = 0 AND er.IsLatestCompletedRevision = 1 AND er.IsPublished = 1
			AND (er.PublishStartDate IS NULL OR er.PublishStartDate <= GETDATE()) AND (er.PublishEndDate IS NULL OR er.PublishEndDate >= GETDATE())))
			AND (@SiteGroupId IS NULL OR p.SiteGroupId IS NULL OR p.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR p.SiteId IS NULL OR p.SiteId = @SiteId)
		ORDER BY p.PageId DESC
	SELECT p.PageId, p.PublicPageId, (SELECT TOP 1 pp.PageId FROM dbo.Pages pp INNER JOIN dbo.EntityRevisions pr ON pr.EntityId = pp.PageId AND pr.EntityTypeParameter = @Et
			WHERE pp.PublicPageId = p.ParentPageId ORDER BY CASE WHEN @Adm = 1 THEN pr.IsLatestRevision ELSE pr.IsLatestCompletedRevision END DESC, pp.PageId DESC) AS ParentPageId, p.SiteId, p.SiteGroupId, p.SystemLanguageId,
		p.PageName, p.PageUrl, p.PageTypeKey, p.PageBehaviourTypeKey, p.PageLevel, p.CreatedBy, p.DateCreated, p.LastUpdatedBy, p.DateLastUpdated,
		er.IsPublished, er.PublishStartDate, er.PublishEndDate, er.IsLatestRevision, er.IsLatestCompletedRevision, er.WorkflowId,
		t.TemplateId, t.TemplateName, t.TemplateTypeKey, t.TemplateUrl, p.PageKey, p.IsVisible, p.UseFileCache,
		p.PageTitle, p.PageDescription, p.PageKeywords,
		(SELECT TOP 1 pp.PageName FROM dbo.Pages pp WHERE pp.PublicPageId = p.ParentPageId ORDER BY pp.PageId DESC) AS ParentPageName
	FROM dbo.Pages p
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = @Et
	INNER JOIN dbo.Templates t ON t.TemplateId = p.TemplateId
	WHERE p.PageId = @FoundId
	SELECT r.TemplateRegionId, r.TemplateRegionName, r.TemplateId, pc.PageControlId, pc.PageId, pc.PageControlTypeKey, pc.PageControlViewValue,
		pc.PageControlModelValue, pc.PageControlOrder, pc.PageControlContentId, pc.ModuleId, pc.PageControlContent, pc.AdminCaption
	FROM dbo.Pages p
	INNER JOIN dbo.TemplateRegions r ON r.TemplateId = p.TemplateId
	LEFT JOIN dbo.PageControls pc ON pc.PageId = p.PageId AND pc.TemplateRegionId = r.TemplateRegionId
	WHERE p.PageId = @FoundId
	ORDER BY r.TemplateRegionId, pc.PageControlOrder, pc.PageControlId
END
go
