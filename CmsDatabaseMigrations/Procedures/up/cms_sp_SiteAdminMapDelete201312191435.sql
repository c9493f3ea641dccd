IF OBJECT_ID(N'dbo.cms_sp_SiteAdminMapDelete', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_SiteAdminMapDelete
go
CREATE PROCEDURE dbo.cms_sp_SiteAdminMapDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM dbo.SiteAdminMaps
	WHERE ParentNodeId IN (SELECT c.SiteAdminMapId FROM dbo.SiteAdminMaps c WHERE c.ParentNodeId = @Id)
	DELETE FROM dbo.SiteAdminMaps WHERE ParentNodeId = @Id
	DELETE FROM dbo.SiteAdminMaps WHERE SiteAdminMapId = @Id
END
go
