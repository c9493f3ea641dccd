IF OBJECT_ID(N'dbo.cms_sp_MediaContentSelectOne', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaContentSelectOne
go
CREATE PROCEDURE dbo.cms_sp_MediaContentSelectOne
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP 1 mc.MediaContentId AS Id, mc.MediaId, mc.MetaCode, mc.Description, mc.MediaContentName, mc.SiteId, mc.SiteGroupId,
		mc.CreatedBy, mc.DateCreated, mc.LastUpdatedBy, mc.DateLastUpdated,
		f.MediaFileId AS MainFile_Id, l.IsPrimary AS MainFile_IsPrimary, f.LinkedFileName AS MainFile_LinkedFileName,
		f.OriginalFileName AS MainFile_OriginalFileName, f.FileSize AS MainFile_FileSize, f.Height AS MainFile_Height, f.Width AS MainFile_Width,
		f.MimeTypeId AS MainFile_MimeTypeId, m.MimeTypeName AS MainFile_MimeType_MimeTypeName, m.IsImage AS MainFile_MimeType_IsImage,
		m.ContentType AS MainFile_MimeType_ContentType, CAST(0 AS bit) AS BlockFromSearchEngines
	FROM dbo.MediaContents mc
	LEFT JOIN dbo.MediaContentFileLinks l ON l.MediaContentId = mc.MediaContentId AND l.IsPrimary = 1
	LEFT JOIN dbo.MediaFiles f ON f.MediaFileId = l.MediaFileId
	LEFT JOIN dbo.MimeTypes m ON m.MimeTypeId = f.MimeTypeId
	WHERE mc.MediaContentId = @Id
	ORDER BY l.MediaContentFileLinkId
END
go
