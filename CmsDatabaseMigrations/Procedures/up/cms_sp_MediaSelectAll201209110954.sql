IF OBJECT_ID(N'dbo.cms_sp_MediaSelectAll', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaSelectAll
go
CREATE PROCEDURE dbo.cms_sp_MediaSelectAll
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@MimeType nvarchar(255) = NULL,
	@WithSubfolders bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT md.MediaId, md.SiteId, md.SiteGroupId, md.ParentMediaId, md.FolderName, md.Description,
		md.CreatedBy, md.DateCreated, md.LastUpdatedBy, md.DateLastUpdated,
		(SELECT COUNT(*) FROM dbo.MediaContents mc
			LEFT JOIN dbo.MediaContentFileLinks l ON l.MediaContentId = mc.MediaContentId AND l.IsPrimary = 1
			LEFT JOIN dbo.MediaFiles f ON f.MediaFileId = l.MediaFileId
			LEFT JOIN dbo.MimeTypes m ON m.MimeTypeId = f.MimeTypeId
			WHERE mc.MediaId = md.MediaId AND (@MimeType IS NULL OR @MimeType = N'' OR @MimeType = N'all' OR m.ContentType LIKE @MimeType + N'%')) AS TotalMediaContent,
		CASE WHEN md.ParentMediaId IS NULL THEN 0 WHEN p1.ParentMediaId IS NULL THEN 1 WHEN p2.ParentMediaId IS NULL THEN 2 ELSE 3 END AS [Level]
	FROM dbo.Media md
	LEFT JOIN dbo.Media p1 ON p1.MediaId = md.ParentMediaId
	LEFT JOIN dbo.Media p2 ON p2.MediaId = p1.ParentMediaId
	WHERE (ISNULL(@WithSubfolders, 1) = 1 OR md.ParentMediaId IS NULL)
		AND (@SiteGroupId IS NULL OR md.SiteGroupId IS NULL OR md.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR md.SiteId IS NULL OR md.SiteId = @SiteId)
	ORDER BY md.FolderName, md.MediaId
END
go
