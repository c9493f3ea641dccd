IF OBJECT_ID(N'dbo.cms_sp_SiteAdd', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_SiteAdd
go
CREATE PROCEDURE dbo.cms_sp_SiteAdd
	@Id int = NULL,
	@SiteGroupId int = NULL,
	@SiteName nvarchar(255) = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	INSERT INTO dbo.Sites (SiteGroupId, SiteName, CreatedBy, DateCreated)
	VALUES (@SiteGroupId, @SiteName, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
