ALTER TABLE dbo.Users ADD UserName AS (Firstname + ISNULL(N' ' + Lastname, N''))
go
-- The users under the name the dynamic queries give CmsUser (table "User", key "Id"), e.g. the
-- authors joined to content revisions.
CREATE VIEW dbo.[User] AS SELECT u.UserId AS Id, u.* FROM dbo.Users u
go
