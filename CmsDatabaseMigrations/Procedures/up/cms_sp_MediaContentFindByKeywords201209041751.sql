IF OBJECT_ID(N'dbo.cms_sp_MediaContentFindByKeywords', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaContentFindByKeywords
go
CREATE PROCEDURE dbo.cms_sp_MediaContentFindByKeywords
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@SearchQuery nvarchar(1000) = NULL,
	@MediaId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Pattern nvarchar(1002)
	SET @Pattern = N'%' + ISNULL(@SearchQuery, N'') + N'%'
	SELECT mc.MediaContentId AS Id, mc.MediaId, mc.MetaCode, mc.Description, mc.MediaContentName, mc.SiteId, mc.SiteGroupId,
		mc.CreatedBy, mc.DateCreated, mc.LastUpdatedBy, mc.DateLastUpdated,
		f.MediaFileId AS MainFile_Id, l.IsPrimary AS MainFile_IsPrimary, f.LinkedFileName AS MainFile_LinkedFileName,
		f.OriginalFileName AS MainFile_OriginalFileName, f.FileSize AS MainFile_FileSize, f.Height AS MainFile_Height, f.Width AS MainFile_Width,
		f.MimeTypeId AS MainFile_MimeTypeId, m.MimeTypeName AS MainFile_MimeType_MimeTypeName, m.IsImage AS MainFile_MimeType_IsImage,
		m.ContentType AS MainFile_MimeType_ContentType, CAST(0 AS bit) AS BlockFromSearchEngines
	FROM dbo.MediaContents mc
	LEFT JOIN dbo.MediaContentFileLinks l ON l.MediaContentId = mc.MediaContentId AND l.IsPrimary = 1
	LEFT JOIN dbo.MediaFiles f ON f.MediaFileId = l.MediaFileId
	LEFT JOIN dbo.MimeTypes m ON m.MimeTypeId = f.MimeTypeId
	WHERE (@MediaId IS NULL OR @MediaId = 0 OR mc.MediaId = @MediaId)
		AND (mc.MediaContentName LIKE @Pattern OR mc.MetaCode LIKE @Pattern OR mc.Description LIKE @Pattern
			OR EXISTS (SELECT 1 FROM dbo.MediaContentTagLinks tl INNER JOIN dbo.MediaContentTags t ON t.MediaContentTagId = tl.MediaContentTagId
				WHERE tl.MediaContentId = mc.MediaContentId AND t.TagName LIKE @Pattern))
		AND (@SiteGroupId IS NULL OR mc.SiteGroupId IS NULL OR mc.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR mc.SiteId IS NULL OR mc.SiteId = @SiteId)
	ORDER BY mc.MediaContentName, mc.MediaContentId
END
go
