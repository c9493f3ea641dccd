IF OBJECT_ID(N'dbo.cms_sp_MediaAdd', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaAdd
go
CREATE PROCEDURE dbo.cms_sp_MediaAdd
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@ParentMediaId int = NULL,
	@FolderName nvarchar(255) = NULL,
	@Description nvarchar(max) = NULL,
	@Level int = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	IF @ParentMediaId = 0 SET @ParentMediaId = NULL
	INSERT INTO dbo.Media (SiteId, SiteGroupId, ParentMediaId, FolderName, Description, CreatedBy, DateCreated)
	VALUES (@SiteId, @SiteGroupId, @ParentMediaId, @FolderName, @Description, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
