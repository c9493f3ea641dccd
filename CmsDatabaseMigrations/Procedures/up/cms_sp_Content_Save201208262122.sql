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
	DECLARE @TypeParameter nvarchar(255)
	UPDATE dbo.Contents
	SET ContentTypeId = ISNULL(@ContentTypeId, ContentTypeId),
		SiteId = @SiteId,
		SiteGroupId = @SiteGroupId,
		SystemLanguageId = @SystemLanguageId,
		LastUpdatedBy = @LastUpdatedBy,
		DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
	WHERE ContentId = @Id
	SELECT @TypeParameter = N'Content' + CAST(ContentTypeId AS nvarchar(20)) FROM dbo.Contents WHERE ContentId = @Id
	IF NOT EXISTS (SELECT 1 FROM dbo.EntityRevisions WHERE EntityId = @Id AND EntityTypeParameter = @TypeParameter)
		INSERT INTO dbo.EntityRevisions (EntityId, EntityTypeParameter, IsDeleted, IsLatestRevision, IsLatestCompletedRevision, IsPublished)
		VALUES (@Id, @TypeParameter, 0, 1, 1, 1)
	UPDATE dbo.EntityRevisions
	SET IsLatestRevision = ISNULL(@IsLatestRevision, IsLatestRevision),
		IsLatestCompletedRevision = ISNULL(@IsLatestCompletedRevision, IsLatestCompletedRevision),
		IsPublished = ISNULL(@IsPublished, IsPublished),
		PublishStartDate = @PublishStartDate,
		PublishEndDate = @PublishEndDate,
		WorkflowId = ISNULL(@WorkflowId, WorkflowId)
	WHERE EntityId = @Id AND EntityTypeParameter = @TypeParameter
	RETURN @Id
END
go
