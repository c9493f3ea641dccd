IF OBJECT_ID(N'dbo.cms_sp_PageSave', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageSave
go
CREATE PROCEDURE dbo.cms_sp_PageSave
	@PageId int = NULL,
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@SystemLanguageId int = NULL,
	@TemplateId int = NULL,
	@ParentPageId int = NULL,
	@PageTypeKey int = NULL,
	@PageBehaviourTypeKey int = NULL,
	@PageName nvarchar(255) = NULL,
	@PageUrl nvarchar(1000) = NULL,
	@IsVisible bit = NULL,
	@UseFileCache bit = NULL,
	@PageTitle nvarchar(1000) = NULL,
	@PageDescription nvarchar(max) = NULL,
	@PageKeywords nvarchar(max) = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@PageTypeParameter nvarchar(255) = NULL,
	@ContentTypeParameter nvarchar(255) = NULL,
	@PageContentTypeParameter nvarchar(255) = NULL,
	@PageControlTypeParameter nvarchar(255) = NULL,
	@PageKey nvarchar(255) = NULL,
	@WorkflowId uniqueidentifier = NULL,
	@IsLatestCompletedRevision bit = NULL,
	@IsPublished bit = NULL,
	@PublishStartDate datetime = NULL,
	@PublishEndDate datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	-- Saving writes a new revision of the page (same PublicPageId) with copies of the controls and
	-- meta values of the saved revision, and returns the new revision's id.
	DECLARE @NewId int, @PublicPageId int, @ParentPublicId int, @Level smallint, @Order int, @Completed bit
	SET @PageId = ISNULL(@PageId, @Id)
	SET @PageTypeParameter = ISNULL(@PageTypeParameter, N'Page')
	SET @Completed = ISNULL(@IsLatestCompletedRevision, 1)
	SELECT @PublicPageId = PublicPageId, @ParentPublicId = ParentPageId, @Level = PageLevel, @Order = PageOrder
	FROM dbo.Pages WHERE PageId = @PageId
	IF @PublicPageId IS NULL RETURN 0
	IF @ParentPageId IS NOT NULL
		SELECT @ParentPublicId = PublicPageId, @Level = PageLevel + 1 FROM dbo.Pages WHERE PageId = @ParentPageId AND PublicPageId <> @PublicPageId
	INSERT INTO dbo.Pages (PublicPageId, ParentPageId, SiteId, SiteGroupId, SystemLanguageId, TemplateId, PageName, PageUrl, PageTypeKey,
		PageBehaviourTypeKey, PageLevel, PageOrder, IsVisible, UseFileCache, PageTitle, PageDescription, PageKeywords, PageKey,
		CreatedBy, DateCreated, LastUpdatedBy, DateLastUpdated)
	SELECT @PublicPageId, @ParentPublicId, ISNULL(@SiteId, p.SiteId), ISNULL(@SiteGroupId, p.SiteGroupId), ISNULL(@SystemLanguageId, p.SystemLanguageId),
		ISNULL(@TemplateId, p.TemplateId), ISNULL(@PageName, p.PageName), ISNULL(@PageUrl, p.PageUrl), ISNULL(@PageTypeKey, p.PageTypeKey),
		ISNULL(@PageBehaviourTypeKey, p.PageBehaviourTypeKey), @Level, @Order, ISNULL(@IsVisible, p.IsVisible), ISNULL(@UseFileCache, p.UseFileCache),
		@PageTitle, @PageDescription, @PageKeywords, @PageKey, p.CreatedBy, p.DateCreated, @LastUpdatedBy, ISNULL(@DateLastUpdated, GETDATE())
	FROM dbo.Pages p WHERE p.PageId = @PageId
	SET @NewId = SCOPE_IDENTITY()
	INSERT INTO dbo.PageControls (PageId, TemplateRegionId, SiteId, SiteGroupId, SystemLanguageId, ModuleId, PageControlTypeKey, PageControlViewValue,
		PageControlModelValue, PageControlContentId, PageControlContent, PageControlOrder, AdminCaption, CreatedBy, DateCreated, LastUpdatedBy, DateLastUpdated)
	SELECT @NewId, pc.TemplateRegionId, pc.SiteId, pc.SiteGroupId, pc.SystemLanguageId, pc.ModuleId, pc.PageControlTypeKey, pc.PageControlViewValue,
		pc.PageControlModelValue, pc.PageControlContentId, pc.PageControlContent, pc.PageControlOrder, pc.AdminCaption, pc.CreatedBy, pc.DateCreated,
		pc.LastUpdatedBy, pc.DateLastUpdated
	FROM dbo.PageControls pc
	WHERE pc.PageId = @PageId
	ORDER BY pc.PageControlId
	INSERT INTO dbo.EntityMetas (EntityMetaFieldLinkId, EntityId, EntityMetaValue)
	SELECT em.EntityMetaFieldLinkId, @NewId, em.EntityMetaValue
	FROM dbo.EntityMetas em
	INNER JOIN dbo.EntityMetaFieldLinks l ON l.EntityMetaFieldLinkId = em.EntityMetaFieldLinkId AND l.EntityTypeParameter = @PageTypeParameter
	WHERE em.EntityId = @PageId
	UPDATE er SET IsLatestRevision = 0
	FROM dbo.EntityRevisions er INNER JOIN dbo.Pages p ON p.PageId = er.EntityId
	WHERE er.EntityTypeParameter = @PageTypeParameter AND p.PublicPageId = @PublicPageId
	IF @Completed = 1
		UPDATE er SET IsLatestCompletedRevision = 0
		FROM dbo.EntityRevisions er INNER JOIN dbo.Pages p ON p.PageId = er.EntityId
		WHERE er.EntityTypeParameter = @PageTypeParameter AND p.PublicPageId = @PublicPageId
	INSERT INTO dbo.EntityRevisions (EntityId, EntityTypeParameter, IsDeleted, IsLatestRevision, IsLatestCompletedRevision, IsPublished,
		PublishStartDate, PublishEndDate, WorkflowId)
	VALUES (@NewId, @PageTypeParameter, 0, 1, @Completed, ISNULL(@IsPublished, 1), @PublishStartDate, @PublishEndDate, @WorkflowId)
	RETURN @NewId
END
go
