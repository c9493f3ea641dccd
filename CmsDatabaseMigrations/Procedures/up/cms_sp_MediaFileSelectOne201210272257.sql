IF OBJECT_ID(N'dbo.cms_sp_MediaFileSelectOne', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaFileSelectOne
go
CREATE PROCEDURE dbo.cms_sp_MediaFileSelectOne
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT f.MediaFileId, f.SiteId, f.SiteGroupId, f.MimeTypeId, f.OriginalFileName, f.LinkedFileName, f.FileSize, f.Height, f.Width,
		f.CreatedBy, f.DateCreated, f.LastUpdatedBy, f.DateLastUpdated, m.ContentType, m.MimeTypeName, m.IsImage,
		CAST(ISNULL((SELECT MAX(CAST(mc.BlockFromSearchEngines AS int))
			FROM dbo.MediaContentFileLinks l
			INNER JOIN dbo.MediaContents mc ON mc.MediaContentId = l.MediaContentId
			WHERE l.MediaFileId = f.MediaFileId), 0) AS bit) AS BlockFromSearchEngines
	FROM dbo.MediaFiles f
	LEFT JOIN dbo.MimeTypes m ON m.MimeTypeId = f.MimeTypeId
	WHERE f.MediaFileId = @Id
END
go
