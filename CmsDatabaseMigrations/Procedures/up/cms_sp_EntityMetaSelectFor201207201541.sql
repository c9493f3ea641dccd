IF OBJECT_ID(N'dbo.cms_sp_EntityMetaSelectFor', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_EntityMetaSelectFor
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaSelectFor
	@EntityId int = NULL,
	@EntityType nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT f.EntityMetaFieldId, f.MetaFieldName, f.MetaFieldDescription, f.MetaFieldType, f.IsSystem
	FROM dbo.EntityMetaFields f
	WHERE EXISTS (SELECT 1 FROM dbo.EntityMetaFieldLinks l WHERE l.EntityMetaFieldId = f.EntityMetaFieldId AND l.EntityTypeParameter = @EntityType)
	ORDER BY f.EntityMetaFieldId
	SELECT l.EntityMetaFieldLinkId, l.EntityMetaFieldId, l.EntityTypeParameter, l.DisplayLabel, l.IsAllowMultipleValues, l.MetaFieldValues,
		l.DefaultValue, l.EditorName, l.IsRequired, l.MetaFieldOrder
	FROM dbo.EntityMetaFieldLinks l
	WHERE l.EntityTypeParameter = @EntityType
	ORDER BY l.MetaFieldOrder, l.EntityMetaFieldLinkId
	SELECT em.EntityMetaId, em.EntityMetaFieldLinkId, em.EntityId, em.EntityMetaValue
	FROM dbo.EntityMetas em
	INNER JOIN dbo.EntityMetaFieldLinks l ON l.EntityMetaFieldLinkId = em.EntityMetaFieldLinkId
	WHERE l.EntityTypeParameter = @EntityType AND em.EntityId = @EntityId
	ORDER BY l.MetaFieldOrder, em.EntityMetaId
END
go
