IF OBJECT_ID(N'dbo.cms_sp_MediaFileRemoveByIds', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_MediaFileRemoveByIds
go
CREATE PROCEDURE dbo.cms_sp_MediaFileRemoveByIds
	@Ids nvarchar(max) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @List nvarchar(max)
	SET @List = ',' + REPLACE(REPLACE(ISNULL(@Ids, ''), ' ', ''), ';', ',') + ','
	DELETE FROM dbo.MediaContentFileLinks WHERE @List LIKE '%,' + CAST(MediaFileId AS nvarchar(20)) + ',%'
	DELETE FROM dbo.MediaFiles WHERE @List LIKE '%,' + CAST(MediaFileId AS nvarchar(20)) + ',%'
END
go
