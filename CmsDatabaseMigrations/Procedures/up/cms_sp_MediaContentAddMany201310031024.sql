IF OBJECT_ID(N'dbo.cms_sp_MediaContentAddMany', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaContentAddMany
go
CREATE PROCEDURE dbo.cms_sp_MediaContentAddMany
	@MediaId int = NULL,
	@ContentXml xml = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @i int, @n int, @NewId int, @SiteId int, @SiteGroupId int
	DECLARE @Items TABLE (RowNo int IDENTITY(1,1) PRIMARY KEY, MediaContentName nvarchar(1000), Description nvarchar(max), MetaCode nvarchar(255),
		BlockFromSearchEngines bit, Files xml, Tags xml)
	SELECT @SiteId = SiteId, @SiteGroupId = SiteGroupId FROM dbo.Media WHERE MediaId = @MediaId
	INSERT INTO @Items (MediaContentName, Description, MetaCode, BlockFromSearchEngines, Files, Tags)
	SELECT n.value('(MediaContentName)[1]', 'nvarchar(1000)'), n.value('(Description)[1]', 'nvarchar(max)'), n.value('(MetaCode)[1]', 'nvarchar(255)'),
		n.value('(BlockFromSearchEngines)[1]', 'bit'), n.query('MediaFiles'), n.query('MediaTags')
	FROM @ContentXml.nodes('/MediaContents/MediaContent') AS t(n)
	SELECT @i = 1, @n = COUNT(*) FROM @Items
	WHILE @i <= @n
	BEGIN
		INSERT INTO dbo.MediaContents (MediaId, SiteId, SiteGroupId, MediaContentName, MetaCode, Description, BlockFromSearchEngines, CreatedBy, DateCreated)
		SELECT @MediaId, @SiteId, @SiteGroupId, ISNULL(x.MediaContentName, N''), ISNULL(x.MetaCode, N''), x.Description, ISNULL(x.BlockFromSearchEngines, 0),
			ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE())
		FROM @Items x WHERE x.RowNo = @i
		SET @NewId = SCOPE_IDENTITY()
		INSERT INTO dbo.MediaContentFileLinks (MediaContentId, MediaFileId, IsPrimary)
		SELECT @NewId, f.value('(MediaFileId)[1]', 'int'), ISNULL(f.value('(IsPrimary)[1]', 'bit'), 0)
		FROM @Items x CROSS APPLY x.Files.nodes('/MediaFiles/MediaFile') AS t(f)
		WHERE x.RowNo = @i
		INSERT INTO dbo.MediaContentTagLinks (MediaContentId, MediaContentTagId)
		SELECT DISTINCT @NewId, g.value('(MediaTagId)[1]', 'int')
		FROM @Items x CROSS APPLY x.Tags.nodes('/MediaTags/MediaTag') AS t(g)
		WHERE x.RowNo = @i
		SET @i = @i + 1
	END
END
go
