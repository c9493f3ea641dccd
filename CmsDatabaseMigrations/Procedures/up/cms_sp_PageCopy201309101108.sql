IF OBJECT_ID(N'dbo.cms_sp_PageCopy', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageCopy
go
CREATE PROCEDURE dbo.cms_sp_PageCopy
	@PageId int = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@ContentType nvarchar(255) = NULL,
	@ContentContentType nvarchar(255) = NULL,
	@PageContentSystemContentType nvarchar(255) = NULL,
	@PageControlContentType nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	-- The copy is a new page next to the original, with its controls and meta values, as a draft
	-- that is not yet published.
	DECLARE @NewId int, @Et nvarchar(255)
	SET @Et = ISNULL(@ContentType, N'Page')
	IF NOT EXISTS (SELECT 1 FROM dbo.Pages WHERE PageId = @PageId) RETURN 0
	INSERT INTO dbo.Pages (PublicPageId, ParentPageId, SiteId, SiteGroupId, SystemLanguageId, TemplateId, PageName, PageUrl, PageTypeKey,
		PageBehaviourTypeKey, PageLevel, PageOrder, IsVisible, UseFileCache, PageTitle, PageDescription, PageKeywords, PageKey, CreatedBy, DateCreated)
	SELECT 0, p.ParentPageId, p.SiteId, p.SiteGroupId, p.SystemLanguageId, p.TemplateId, p.PageName + N' (copy)',
		CASE WHEN p.PageUrl = N'' THEN N'' ELSE p.PageUrl + N'-copy' END, p.PageTypeKey, p.PageBehaviourTypeKey, p.PageLevel,
		(SELECT ISNULL(MAX(x.PageOrder), 0) + 1 FROM dbo.Pages x WHERE (p.ParentPageId IS NULL AND x.ParentPageId IS NULL) OR x.ParentPageId = p.ParentPageId),
		p.IsVisible, p.UseFileCache, p.PageTitle, p.PageDescription, p.PageKeywords, p.PageKey, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE())
	FROM dbo.Pages p WHERE p.PageId = @PageId
	SET @NewId = SCOPE_IDENTITY()
	UPDATE dbo.Pages SET PublicPageId = @NewId WHERE PageId = @NewId
	INSERT INTO dbo.PageControls (PageId, TemplateRegionId, SiteId, SiteGroupId, SystemLanguageId, ModuleId, PageControlTypeKey, PageControlViewValue,
		PageControlModelValue, PageControlContentId, PageControlContent, PageControlOrder, AdminCaption, CreatedBy, DateCreated)
	SELECT @NewId, pc.TemplateRegionId, pc.SiteId, pc.SiteGroupId, pc.SystemLanguageId, pc.ModuleId, pc.PageControlTypeKey, pc.PageControlViewValue,
		pc.PageControlModelValue, pc.PageControlContentId, pc.PageControlContent, pc.PageControlOrder, pc.AdminCaption, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE())
	FROM dbo.PageControls pc
	WHERE pc.PageId = @PageId
	ORDER BY pc.PageControlId
	INSERT INTO dbo.EntityMetas (EntityMetaFieldLinkId, EntityId, EntityMetaValue)
	SELECT em.EntityMetaFieldLinkId, @NewId, em.EntityMetaValue
	FROM dbo.EntityMetas em
	INNER JOIN dbo.EntityMetaFieldLinks l ON l.EntityMetaFieldLinkId = em.EntityMetaFieldLinkId AND l.EntityTypeParameter = @Et
	WHERE em.EntityId = @PageId
	INSERT INTO dbo.EntityRevisions (EntityId, EntityTypeParameter, IsDeleted, IsLatestRevision, IsLatestCompletedRevision, IsPublished)
	VALUES (@NewId, @Et, 0, 1, 1, 0)
	SELECT p.PageId, p.SiteId, p.SiteGroupId, p.SystemLanguageId, p.PublicPageId, p.PageName, p.PageUrl, p.PageTypeKey, p.PageBehaviourTypeKey,
		p.UseFileCache, p.CreatedBy, p.DateCreated, p.LastUpdatedBy, p.DateLastUpdated, p.PageKey, p.TemplateId
	FROM dbo.Pages p
	WHERE p.PageId = @NewId
END
go
