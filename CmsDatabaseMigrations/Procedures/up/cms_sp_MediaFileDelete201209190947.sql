IF OBJECT_ID(N'dbo.cms_sp_MediaFileDelete', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaFileDelete
go
CREATE PROCEDURE dbo.cms_sp_MediaFileDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM dbo.MediaContentFileLinks WHERE MediaFileId = @Id
	DELETE FROM dbo.MediaFiles WHERE MediaFileId = @Id
END
go
