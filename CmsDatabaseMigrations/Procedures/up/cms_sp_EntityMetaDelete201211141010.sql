IF OBJECT_ID(N'dbo.cms_sp_EntityMetaDelete', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_EntityMetaDelete
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM dbo.EntityMetas WHERE EntityMetaId = @Id
END
go
