IF OBJECT_ID(N'dbo.cms_sp_PageAdd', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageAdd
go
CREATE PROCEDURE dbo.cms_sp_PageAdd
	@PageId int = NULL,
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
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@PageTypeParameter nvarchar(255) = NULL,
	@PageKey nvarchar(255) = NULL,
	@WorkflowId uniqueidentifier = NULL,
	@IsLatestCompletedRevision bit = NULL,
	@IsPublished bit = NULL,
	@PublishStartDate datetime = NULL,
	@PublishEndDate datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int, @ParentPublicId int, @Level smallint, @Order int
	SET @PageTypeParameter = ISNULL(@PageTypeParameter, N'Page')
	SET @Level = 0
	IF @ParentPageId IS NOT NULL
		SELECT @ParentPublicId = PublicPageId, @Level = PageLevel + 1 FROM dbo.Pages WHERE PageId = @ParentPageId
	SELECT @Order = ISNULL(MAX(PageOrder), 0) + 1 FROM dbo.Pages
	WHERE (@ParentPublicId IS NULL AND ParentPageId IS NULL) OR ParentPageId = @ParentPublicId
	INSERT INTO dbo.Pages (PublicPageId, ParentPageId, SiteId, SiteGroupId, SystemLanguageId, TemplateId, PageName, PageUrl, PageTypeKey,
		PageBehaviourTypeKey, PageLevel, PageOrder, IsVisible, UseFileCache, PageTitle, PageDescription, PageKeywords, PageKey, CreatedBy, DateCreated)
	VALUES (0, @ParentPublicId, @SiteId, @SiteGroupId, @SystemLanguageId, @TemplateId, @PageName, ISNULL(@PageUrl, N''), ISNULL(@PageTypeKey, 0),
		ISNULL(@PageBehaviourTypeKey, 0), @Level, @Order, ISNULL(@IsVisible, 1), ISNULL(@UseFileCache, 0), @PageTitle, @PageDescription, @PageKeywords,
		@PageKey, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	UPDATE dbo.Pages SET PublicPageId = @NewId WHERE PageId = @NewId
	INSERT INTO dbo.EntityRevisions (EntityId, EntityTypeParameter, IsDeleted, IsLatestRevision, IsLatestCompletedRevision, IsPublished,
		PublishStartDate, PublishEndDate, WorkflowId)
	VALUES (@NewId, @PageTypeParameter, 0, 1, ISNULL(@IsLatestCompletedRevision, 1), ISNULL(@IsPublished, 1), @PublishStartDate, @PublishEndDate, @WorkflowId)
	RETURN @NewId
END
go
