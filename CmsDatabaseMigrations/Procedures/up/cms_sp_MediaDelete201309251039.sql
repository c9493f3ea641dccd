IF OBJECT_ID(N'dbo.cms_sp_MediaDelete', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaDelete
go
CREATE PROCEDURE dbo.cms_sp_MediaDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Folders TABLE (MediaId int)
	DECLARE @Count int
	INSERT INTO @Folders (MediaId) VALUES (@Id)
	SET @Count = 0
	-- The folder is removed with all its subfolders, their media contents and files.
	WHILE @Count <> (SELECT COUNT(*) FROM @Folders)
	BEGIN
		SELECT @Count = COUNT(*) FROM @Folders
		INSERT INTO @Folders (MediaId)
		SELECT md.MediaId FROM dbo.Media md
		WHERE md.ParentMediaId IN (SELECT MediaId FROM @Folders) AND md.MediaId NOT IN (SELECT MediaId FROM @Folders)
	END
	DELETE FROM dbo.MediaContentTagLinks
	WHERE MediaContentId IN (SELECT MediaContentId FROM dbo.MediaContents WHERE MediaId IN (SELECT MediaId FROM @Folders))
	DELETE FROM dbo.MediaFiles
	WHERE MediaFileId IN (
		SELECT l.MediaFileId FROM dbo.MediaContentFileLinks l
		INNER JOIN dbo.MediaContents mc ON mc.MediaContentId = l.MediaContentId
		WHERE mc.MediaId IN (SELECT MediaId FROM @Folders))
	DELETE FROM dbo.MediaContentFileLinks
	WHERE MediaContentId IN (SELECT MediaContentId FROM dbo.MediaContents WHERE MediaId IN (SELECT MediaId FROM @Folders))
	DELETE FROM dbo.MediaContents WHERE MediaId IN (SELECT MediaId FROM @Folders)
	DELETE FROM dbo.Media WHERE MediaId IN (SELECT MediaId FROM @Folders)
END
go
