IF OBJECT_ID(N'dbo.cms_sp_TemplateAdd', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_TemplateAdd
go
CREATE PROCEDURE dbo.cms_sp_TemplateAdd
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@TemplateName nvarchar(255) = NULL,
	@TemplateUrl nvarchar(1000) = NULL,
	@TemplateTypeKey int = NULL,
	@IsDefault bit = NULL,
	@DefaultRegionId int = NULL,
	@TemplateRegions nvarchar(max) = NULL,
	@TemplareRegionDelimiter nvarchar(10) = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int, @Rest nvarchar(max), @Name nvarchar(255), @Pos int
	IF ISNULL(@IsDefault, 0) = 1
		UPDATE dbo.Templates SET IsDefault = 0 WHERE ISNULL(SiteId, 0) = ISNULL(@SiteId, 0)
	INSERT INTO dbo.Templates (SiteId, SiteGroupId, TemplateName, TemplateUrl, TemplateTypeKey, IsDefault, CreatedBy, DateCreated)
	VALUES (@SiteId, @SiteGroupId, @TemplateName, ISNULL(@TemplateUrl, N''), ISNULL(@TemplateTypeKey, 0), ISNULL(@IsDefault, 0),
		ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	IF @TemplateRegions IS NOT NULL
	BEGIN
		SET @TemplareRegionDelimiter = ISNULL(@TemplareRegionDelimiter, N';')
		SET @Rest = @TemplateRegions + @TemplareRegionDelimiter
		WHILE LEN(@Rest) > 0
		BEGIN
			SET @Pos = CHARINDEX(@TemplareRegionDelimiter, @Rest)
			SET @Name = LTRIM(RTRIM(SUBSTRING(@Rest, 1, @Pos - 1)))
			SET @Rest = SUBSTRING(@Rest, @Pos + LEN(@TemplareRegionDelimiter), LEN(@Rest))
			IF LEN(@Name) > 0 AND NOT EXISTS (SELECT 1 FROM dbo.TemplateRegions WHERE TemplateId = @NewId AND TemplateRegionName = @Name)
				INSERT INTO dbo.TemplateRegions (TemplateId, TemplateRegionName) VALUES (@NewId, @Name)
		END
	END
	-- Without a default region given, the first region is the default one.
	IF @DefaultRegionId IS NULL OR NOT EXISTS (SELECT 1 FROM dbo.TemplateRegions WHERE TemplateRegionId = @DefaultRegionId AND TemplateId = @NewId)
		SELECT TOP 1 @DefaultRegionId = TemplateRegionId FROM dbo.TemplateRegions WHERE TemplateId = @NewId ORDER BY TemplateRegionId
	UPDATE dbo.Templates SET DefaultRegionId = @DefaultRegionId WHERE TemplateId = @NewId
	RETURN @NewId
END
go
