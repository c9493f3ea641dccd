IF OBJECT_ID(N'dbo.cms_sp_MediaFileSelectByFolderIds', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaFileSelectByFolderIds
go
CREATE PROCEDURE dbo.cms_sp_MediaFileSelectByFolderIds
	@Ids nvarchar(max) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @List nvarchar(max)
	SET @List = ',' + REPLACE(REPLACE(ISNULL(@Ids, ''), ' ', ''), ';', ',') + ','
	SELECT f.MediaFileId, f.SiteId, f.SiteGroupId, f.MimeTypeId, f.OriginalFileName, f.LinkedFileName, f.FileSize, f.Height, f.Width,
		f.CreatedBy, f.DateCreated, f.LastUpdatedBy, f.DateLastUpdated, m.ContentType, m.MimeTypeName, m.IsImage
	FROM dbo.MediaFiles f
	LEFT JOIN dbo.MimeTypes m ON m.MimeTypeId = f.MimeTypeId
	WHERE f.MediaFileId IN (
		SELECT l.MediaFileId
		FROM dbo.MediaContentFileLinks l
		INNER JOIN dbo.MediaContents mc ON mc.MediaContentId = l.MediaContentId
		WHERE @List LIKE '%,' + CAST(mc.MediaId AS nvarchar(20)) + ',%')
	ORDER BY f.MediaFileId
END
go
