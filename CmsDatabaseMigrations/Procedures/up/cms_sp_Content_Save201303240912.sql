IF OBJECT_ID(N'dbo.cms_sp_Content_Save', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_Content_Save
go
CREATE PROCEDURE dbo.cms_sp_Content_Save
	@Id int = NULL OUTPUT,
	@ContentTypeId int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@SystemLanguageId int = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL,
	@IsDeleted bit = NULL,
	@IsLatestRevision bit = NULL,
	@IsLatestCompletedRevision bit = NULL,
	@IsPublished bit = NULL,
	@PublishStartDate datetime = NULL,
	@PublishEndDate datetime = NULL,
	@WorkflowId uniqueidentifier = NULL
AS
BEGIN
	SET NOCOUNT ON
	-- Saving writes a new revision of the item (same PublicContentId) with copies of the meta values
	-- of the saved revision, as cms_sp_PageSave does for pages, and returns the new revision's id in @Id.
	DECLARE @TypeParameter nvarchar(255), @NewId int, @PublicContentId int, @Completed bit
	SELECT @PublicContentId = PublicContentId, @TypeParameter = N'Content' + CAST(ContentTypeId AS nvarchar(20)) FROM dbo.Contents WHERE ContentId = @Id
	IF @PublicContentId IS NULL RETURN 0
	SET @Completed = ISNULL(@IsLatestCompletedRevision, 1)
	INSERT INTO dbo.Contents (ContentTypeId, PublicContentId, SiteId, SiteGroupId, SystemLanguageId, CreatedBy, DateCreated, LastUpdatedBy, DateLastUpdated)
	SELECT ISNULL(@ContentTypeId, c.ContentTypeId), c.PublicContentId, @SiteId, @SiteGroupId, @SystemLanguageId, c.CreatedBy, c.DateCreated,
		@LastUpdatedBy, ISNULL(@DateLastUpdated, GETDATE())
	FROM dbo.Contents c WHERE c.ContentId = @Id
	SET @NewId = SCOPE_IDENTITY()
	INSERT INTO dbo.EntityMetas (EntityMetaFieldLinkId, EntityId, EntityMetaValue)
	SELECT em.EntityMetaFieldLinkId, @NewId, em.EntityMetaValue
	FROM dbo.EntityMetas em
	INNER JOIN dbo.EntityMetaFieldLinks l ON l.EntityMetaFieldLinkId = em.EntityMetaFieldLinkId AND l.EntityTypeParameter = @TypeParameter
	WHERE em.EntityId = @Id
	UPDATE er SET IsLatestRevision = 0
	FROM dbo.EntityRevisions er INNER JOIN dbo.Contents c ON c.ContentId = er.EntityId
	WHERE er.EntityTypeParameter = @TypeParameter AND c.PublicContentId = @PublicContentId
	IF @Completed = 1
		UPDATE er SET IsLatestCompletedRevision = 0
		FROM dbo.EntityRevisions er INNER JOIN dbo.Contents c ON c.ContentId = er.EntityId
		WHERE er.EntityTypeParameter = @TypeParameter AND c.PublicContentId = @PublicContentId
	INSERT INTO dbo.EntityRevisions (EntityId, EntityTypeParameter, IsDeleted, IsLatestRevision, IsLatestCompletedRevision, IsPublished,
		PublishStartDate, PublishEndDate, WorkflowId)
	VALUES (@NewId, @TypeParameter, 0, 1, @Completed, ISNULL(@IsPublished, 1), @PublishStartDate, @PublishEndDate, @WorkflowId)
	SET @Id = @NewId
	RETURN @NewId
END
go
