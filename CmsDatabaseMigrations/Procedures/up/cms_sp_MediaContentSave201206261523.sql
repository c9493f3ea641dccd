IF OBJECT_ID(N'dbo.cms_sp_MediaContentSave', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaContentSave
go
CREATE PROCEDURE dbo.cms_sp_MediaContentSave
	@Id int = NULL,
	@MediaId int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@MediaContentName nvarchar(1000) = NULL,
	@MetaCode nvarchar(255) = NULL,
	@Description nvarchar(max) = NULL,
	@BlockFromSearchEngines bit = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	UPDATE dbo.MediaContents
	SET MediaId = ISNULL(@MediaId, MediaId),
		SiteId = @SiteId,
		SiteGroupId = @SiteGroupId,
		MediaContentName = ISNULL(@MediaContentName, MediaContentName),
		MetaCode = ISNULL(@MetaCode, MetaCode),
		Description = @Description,
		LastUpdatedBy = @LastUpdatedBy,
		DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
	WHERE MediaContentId = @Id
	RETURN @Id
END
go
