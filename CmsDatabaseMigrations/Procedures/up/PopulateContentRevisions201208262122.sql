INSERT INTO dbo.EntityRevisions (EntityId, EntityTypeParameter, IsDeleted, IsLatestRevision, IsLatestCompletedRevision, IsPublished)
SELECT c.ContentId, N'Content' + CAST(c.ContentTypeId AS nvarchar(20)), 0, 1, 1, 1
FROM dbo.Contents c
WHERE NOT EXISTS (SELECT 1 FROM dbo.EntityRevisions er WHERE er.EntityId = c.ContentId AND er.EntityTypeParameter = N'Content' + CAST(c.ContentTypeId AS nvarchar(20)))
go
