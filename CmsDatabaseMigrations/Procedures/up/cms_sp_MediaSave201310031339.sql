IF OBJECT_ID(N'dbo.cms_sp_MediaSave', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaSave
go
CREATE PROCEDURE dbo.cms_sp_MediaSave
	@Id int = NULL,
	@SiteGroupId int = NULL,
	@SiteId int = NULL,
	@FolderName nvarchar(255) = NULL,
	@Description nvarchar(max) = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL,
	@ParentMediaId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	IF @ParentMediaId = 0 OR @ParentMediaId = @Id SET @ParentMediaId = NULL
	UPDATE dbo.Media
	SET SiteGroupId = @SiteGroupId,
		SiteId = @SiteId,
		FolderName = ISNULL(@FolderName, FolderName),
		Description = @Description,
		ParentMediaId = @ParentMediaId,
		LastUpdatedBy = @LastUpdatedBy,
		DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
	WHERE MediaId = @Id
	RETURN @Id
END
go
