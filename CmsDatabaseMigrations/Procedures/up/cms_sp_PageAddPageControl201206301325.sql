IF OBJECT_ID(N'dbo.cms_sp_PageAddPageControl', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageAddPageControl
go
CREATE PROCEDURE dbo.cms_sp_PageAddPageControl
	@Id int = NULL,
	@SiteGroupId int = NULL,
	@SiteId int = NULL,
	@SystemLanguageId int = NULL,
	@PageId int = NULL,
	@TemplateRegionId int = NULL,
	@PageControlContent nvarchar(max) = NULL,
	@PageControlTypeKey int = NULL,
	@ContentId int = NULL,
	@PageControlModelValue nvarchar(max) = NULL,
	@PageControlViewValue nvarchar(max) = NULL,
	@ModuleId int = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@Entity nvarchar(255) = NULL,
	@PageContentContentType nvarchar(255) = NULL,
	@EntityTypeTitle nvarchar(255) = NULL,
	@PageControlOrder int = NULL,
	@AdminCaption nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	IF @ContentId = 0 SET @ContentId = NULL
	IF @ModuleId = 0 SET @ModuleId = NULL
	IF @PageControlOrder IS NULL OR @PageControlOrder = 0
		SELECT @PageControlOrder = ISNULL(MAX(PageControlOrder), 0) + 1 FROM dbo.PageControls WHERE PageId = @PageId AND TemplateRegionId = @TemplateRegionId
	INSERT INTO dbo.PageControls (PageId, TemplateRegionId, SiteId, SiteGroupId, SystemLanguageId, ModuleId, PageControlTypeKey, PageControlViewValue,
		PageControlModelValue, PageControlContentId, PageControlContent, PageControlOrder, AdminCaption, CreatedBy, DateCreated)
	VALUES (@PageId, @TemplateRegionId, @SiteId, @SiteGroupId, @SystemLanguageId, @ModuleId, ISNULL(@PageControlTypeKey, 0), @PageControlViewValue,
		@PageControlModelValue, @ContentId, @PageControlContent, @PageControlOrder, @AdminCaption, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
