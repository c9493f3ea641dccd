IF OBJECT_ID(N'dbo.cms_sp_PageControlChangeTemplateRegions', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageControlChangeTemplateRegions
go
CREATE PROCEDURE dbo.cms_sp_PageControlChangeTemplateRegions
	@PreviousPageId int = NULL,
	@LatestPageId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	-- After a change of template the controls of the latest revision move to the region of the new
	-- template with the same name, else to its default region, else to its first region.
	DECLARE @TemplateId int, @FallbackRegionId int
	SELECT @TemplateId = TemplateId FROM dbo.Pages WHERE PageId = @LatestPageId
	SELECT @FallbackRegionId = t.DefaultRegionId FROM dbo.Templates t
	WHERE t.TemplateId = @TemplateId AND EXISTS (SELECT 1 FROM dbo.TemplateRegions r WHERE r.TemplateRegionId = t.DefaultRegionId AND r.TemplateId = @TemplateId)
	IF @FallbackRegionId IS NULL
		SELECT TOP 1 @FallbackRegionId = TemplateRegionId FROM dbo.TemplateRegions WHERE TemplateId = @TemplateId ORDER BY TemplateRegionId
	IF NOT EXISTS (SELECT 1 FROM dbo.PageControls WHERE PageId = @LatestPageId)
		INSERT INTO dbo.PageControls (PageId, TemplateRegionId, SiteId, SiteGroupId, SystemLanguageId, ModuleId, PageControlTypeKey, PageControlViewValue,
			PageControlModelValue, PageControlContentId, PageControlContent, PageControlOrder, AdminCaption, CreatedBy, DateCreated)
		SELECT @LatestPageId, pc.TemplateRegionId, pc.SiteId, pc.SiteGroupId, pc.SystemLanguageId, pc.ModuleId, pc.PageControlTypeKey, pc.PageControlViewValue,
			pc.PageControlModelValue, pc.PageControlContentId, pc.PageControlContent, pc.PageControlOrder, pc.AdminCaption, pc.CreatedBy, pc.DateCreated
		FROM dbo.PageControls pc
		WHERE pc.PageId = @PreviousPageId AND @PreviousPageId <> @LatestPageId
	UPDATE pc
	SET TemplateRegionId = ISNULL(
		(SELECT TOP 1 nr.TemplateRegionId FROM dbo.TemplateRegions nr INNER JOIN dbo.TemplateRegions orr ON orr.TemplateRegionName = nr.TemplateRegionName
			WHERE orr.TemplateRegionId = pc.TemplateRegionId AND nr.TemplateId = @TemplateId ORDER BY nr.TemplateRegionId),
		@FallbackRegionId)
	FROM dbo.PageControls pc
	WHERE pc.PageId = @LatestPageId
		AND NOT EXISTS (SELECT 1 FROM dbo.TemplateRegions r WHERE r.TemplateRegionId = pc.TemplateRegionId AND r.TemplateId = @TemplateId)
		AND @FallbackRegionId IS NOT NULL
	IF @FallbackRegionId IS NULL
		DELETE FROM dbo.PageControls WHERE PageId = @LatestPageId
END
go
