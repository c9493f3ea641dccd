IF OBJECT_ID(N'dbo.cms_sp_TemplateRegionAdd', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_TemplateRegionAdd
go
CREATE PROCEDURE dbo.cms_sp_TemplateRegionAdd
	@Id int = NULL,
	@TemplateId int = NULL,
	@TemplateRegionName nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	INSERT INTO dbo.TemplateRegions (TemplateId, TemplateRegionName) VALUES (@TemplateId, @TemplateRegionName)
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
