IF OBJECT_ID(N'dbo.cms_sp_MediaFileSave', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaFileSave
go
CREATE PROCEDURE dbo.cms_sp_MediaFileSave
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@MimeTypeId int = NULL,
	@ContentType nvarchar(255) = NULL,
	@OriginalFileName nvarchar(1000) = NULL,
	@LinkedFileName nvarchar(1000) = NULL,
	@FileSize bigint = NULL,
	@Height int = NULL,
	@Width int = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	IF @MimeTypeId IS NULL AND @ContentType IS NOT NULL
		SELECT TOP 1 @MimeTypeId = MimeTypeId FROM dbo.MimeTypes WHERE ContentType = @ContentType ORDER BY MimeTypeId
	UPDATE dbo.MediaFiles
	SET SiteId = @SiteId,
		SiteGroupId = @SiteGroupId,
		MimeTypeId = ISNULL(@MimeTypeId, MimeTypeId),
		OriginalFileName = ISNULL(@OriginalFileName, OriginalFileName),
		LinkedFileName = ISNULL(@LinkedFileName, LinkedFileName),
		FileSize = ISNULL(@FileSize, FileSize),
		Height = @Height,
		Width = @Width,
		LastUpdatedBy = @LastUpdatedBy,
		DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
	WHERE MediaFileId = @Id
	RETURN @Id
END
go
