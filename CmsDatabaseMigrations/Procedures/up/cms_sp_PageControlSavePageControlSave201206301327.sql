IF OBJECT_ID(N'dbo.cms_sp_PageControlSave', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageControlSave
go
CREATE PROCEDURE dbo.cms_sp_PageControlSave
	@Id int = NULL,
	@SiteGroupId int = NULL,
	@SiteId int = NULL,
	@SystemLanguageId int = NULL,
	@PageId int = NULL,
	@TemplateRegionId int = NULL,
	@PageControlTypeKey int = NULL,
	@PageControlContentId int = NULL,
	@ModuleId int = NULL,
	@PageControlContent nvarchar(max) = NULL,
	@PageControlViewValue nvarchar(max) = NULL,
	@PageControlModelValue nvarchar(max) = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL,
	@EntityType nvarchar(255) = NULL,
	@Type nvarchar(255) = NULL,
	@StatusName nvarchar(255) = NULL,
	@PageControlOrder int = NULL,
	@AdminCaption nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	IF @ModuleId = 0 SET @ModuleId = NULL
	UPDATE dbo.PageControls
	SET SiteGroupId = @SiteGroupId,
		SiteId = @SiteId,
		SystemLanguageId = @SystemLanguageId,
		PageId = ISNULL(@PageId, PageId),
		TemplateRegionId = ISNULL(@TemplateRegionId, TemplateRegionId),
		PageControlTypeKey = ISNULL(@PageControlTypeKey, PageControlTypeKey),
		PageControlContentId = @PageControlContentId,
		ModuleId = @ModuleId,
		PageControlContent = ISNULL(@PageControlContent, PageControlContent),
		PageControlViewValue = @PageControlViewValue,
		PageControlModelValue = @PageControlModelValue,
		PageControlOrder = ISNULL(@PageControlOrder, PageControlOrder),
		AdminCaption = @AdminCaption,
		LastUpdatedBy = @LastUpdatedBy,
		DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
	WHERE PageControlId = @Id
	RETURN @Id
END
go
