IF OBJECT_ID(N'dbo.cms_sp_MediaContentAdd', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaContentAdd
go
CREATE PROCEDURE dbo.cms_sp_MediaContentAdd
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
	DECLARE @NewId int
	INSERT INTO dbo.MediaContents (MediaId, SiteId, SiteGroupId, MediaContentName, MetaCode, Description, BlockFromSearchEngines, CreatedBy, DateCreated)
	VALUES (@MediaId, @SiteId, @SiteGroupId, ISNULL(@MediaContentName, N''), ISNULL(@MetaCode, N''), @Description, ISNULL(@BlockFromSearchEngines, 0),
		ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
