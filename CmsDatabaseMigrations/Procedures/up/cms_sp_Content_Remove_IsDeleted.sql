-- The deleted flag of content moves to EntityRevisions, which the content views read.
INSERT INTO dbo.EntityRevisions (EntityId, EntityTypeParameter, IsDeleted, IsLatestRevision, IsLatestCompletedRevision, IsPublished)
SELECT c.ContentId, N'Content' + CAST(c.ContentTypeId AS nvarchar(20)), 1, 1, 1, 0
FROM dbo.Contents c
WHERE c.IsDeleted = 1
	AND NOT EXISTS (SELECT 1 FROM dbo.EntityRevisions er WHERE er.EntityId = c.ContentId AND er.EntityTypeParameter = N'Content' + CAST(c.ContentTypeId AS nvarchar(20)))
go
ALTER TABLE dbo.Contents DROP COLUMN IsDeleted
go
