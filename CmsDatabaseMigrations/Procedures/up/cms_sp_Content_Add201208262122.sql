IF OBJECT_ID(N'dbo.cms_sp_Content_Add', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_Content_Add
go
CREATE PROCEDURE dbo.cms_sp_Content_Add
	@Id int = NULL,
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
	DECLARE @NewId int
	INSERT INTO dbo.Contents (ContentTypeId, SiteId, SiteGroupId, SystemLanguageId, CreatedBy, DateCreated)
	VALUES (@ContentTypeId, @SiteId, @SiteGroupId, @SystemLanguageId, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	UPDATE dbo.Contents SET PublicContentId = @NewId WHERE ContentId = @NewId
	INSERT INTO dbo.EntityRevisions (EntityId, EntityTypeParameter, IsDeleted, IsLatestRevision, IsLatestCompletedRevision, IsPublished,
		PublishStartDate, PublishEndDate, WorkflowId)
	VALUES (@NewId, N'Content' + CAST(@ContentTypeId AS nvarchar(20)), 0, ISNULL(@IsLatestRevision, 1), ISNULL(@IsLatestCompletedRevision, 1),
		ISNULL(@IsPublished, 1), @PublishStartDate, @PublishEndDate, @WorkflowId)
	RETURN @NewId
END
go
