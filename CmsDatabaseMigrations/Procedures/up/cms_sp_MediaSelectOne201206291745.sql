IF OBJECT_ID(N'dbo.cms_sp_MediaSelectOne', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaSelectOne
go
CREATE PROCEDURE dbo.cms_sp_MediaSelectOne
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@MediaId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT md.MediaId, md.SiteId, md.SiteGroupId, md.ParentMediaId, md.FolderName, md.Description,
		md.CreatedBy, md.DateCreated, md.LastUpdatedBy, md.DateLastUpdated
	FROM dbo.Media md
	WHERE md.MediaId = @MediaId
	SELECT mc.MediaContentId, mc.MediaId, mc.SiteId, mc.SiteGroupId, mc.MediaContentName, mc.MetaCode, mc.Description,
		mc.CreatedBy, mc.DateCreated, mc.LastUpdatedBy, mc.DateLastUpdated
	FROM dbo.MediaContents mc
	WHERE mc.MediaId = @MediaId
	ORDER BY mc.MediaContentName, mc.MediaContentId
	SELECT l.MediaContentId, f.MediaFileId, l.IsPrimary, f.LinkedFileName, f.OriginalFileName, f.FileSize, f.Height, f.Width,
		f.MimeTypeId, m.ContentType, m.MimeTypeName, m.IsImage
	FROM dbo.MediaContentFileLinks l
	INNER JOIN dbo.MediaContents mc ON mc.MediaContentId = l.MediaContentId
	INNER JOIN dbo.MediaFiles f ON f.MediaFileId = l.MediaFileId
	LEFT JOIN dbo.MimeTypes m ON m.MimeTypeId = f.MimeTypeId
	WHERE mc.MediaId = @MediaId
	ORDER BY l.MediaContentId, l.IsPrimary DESC, l.MediaContentFileLinkId
	SELECT md.MediaId, md.SiteId, md.SiteGroupId, md.ParentMediaId, md.FolderName, md.Description,
		md.CreatedBy, md.DateCreated, md.LastUpdatedBy, md.DateLastUpdated,
		(SELECT COUNT(*) FROM dbo.MediaContents mc WHERE mc.MediaId = md.MediaId) AS TotalMediaContent
	FROM dbo.Media md
	WHERE md.ParentMediaId = @MediaId
	ORDER BY md.FolderName, md.MediaId
END
go
