-- First data of a new install. The administrator logs on as "admin" with the password
-- "Admin@2012" and is made to change it at the first log-on (IsInitial = 1).
-- PasswordHash = Base64(SHA-256(UTF-8 bytes of PasswordSalt + password)), as CmsUser.Validate checks it.
INSERT INTO dbo.SiteGroups (SiteGroupName, CreatedBy, DateCreated) VALUES (N'Default site group', 1, GETDATE())
INSERT INTO dbo.Sites (SiteGroupId, SiteName, CreatedBy, DateCreated) VALUES (1, N'localhost', 1, GETDATE())
INSERT INTO dbo.Domains (SiteId, Hostname, CreatedBy, DateCreated) VALUES (1, N'localhost', 1, GETDATE())
go
INSERT INTO dbo.SystemLanguage (SystemLanguageName, CultureName) VALUES (N'English', N'en-US')
INSERT INTO dbo.SystemLanguage (SystemLanguageName, CultureName) VALUES (N'Русский', N'ru-RU')
go
INSERT INTO dbo.Users (SiteId, SiteGroupId, LoginName, UserEmail, UserName, PasswordHash, PasswordSalt, IsInitial, IsEnabled, IsSystem, CreatedBy, DateCreated)
VALUES (NULL, NULL, N'admin', N'admin@localhost', N'Administrator', N'XUZdkKfBP4LM3lZiZZCvZ+0MgR9uVwWrVNnmknP7jBg=', N'Xxwqm30+TGqLDx4tPEtaaQ==', 1, 1, 1, 1, GETDATE())
go
INSERT INTO dbo.UserGroups (SiteId, SiteGroupId, GroupName, IsEnabled, IsSystem, CreatedBy, DateCreated) VALUES (NULL, NULL, N'Administration access', 1, 1, 1, GETDATE())
INSERT INTO dbo.UserGroups (SiteId, SiteGroupId, GroupName, IsEnabled, IsSystem, CreatedBy, DateCreated) VALUES (NULL, NULL, N'Developers', 1, 1, 1, GETDATE())
INSERT INTO dbo.UserGroups (SiteId, SiteGroupId, GroupName, IsEnabled, IsSystem, CreatedBy, DateCreated) VALUES (NULL, NULL, N'Site administrators', 1, 1, 1, GETDATE())
INSERT INTO dbo.UserGroups (SiteId, SiteGroupId, GroupName, IsEnabled, IsSystem, CreatedBy, DateCreated) VALUES (NULL, NULL, N'Workflow reviewers', 1, 1, 1, GETDATE())
INSERT INTO dbo.UserGroups (SiteId, SiteGroupId, GroupName, IsEnabled, IsSystem, CreatedBy, DateCreated) VALUES (NULL, NULL, N'Power user', 1, 1, 1, GETDATE())
go
INSERT INTO dbo.UsersInGroups (UserId, UserGroupId)
SELECT u.UserId, g.UserGroupId
FROM dbo.Users u, dbo.UserGroups g
WHERE u.LoginName = N'admin'
go
-- The system content type of page contents (CmsContentType.PageContentSystemContentType).
INSERT INTO dbo.ContentType (SiteId, SiteGroupId, ContentTypeName, IsSystemType, CreatedBy, DateCreated) VALUES (NULL, NULL, N'PageContent', 1, 1, GETDATE())
go
-- The shipped public layout (web/Views/Shared/_Layout.cshtml, regions Main and Side): the default
-- template, seen by every site (no SiteId), so that a page can be added on a new site.
INSERT INTO dbo.Templates (SiteId, SiteGroupId, TemplateName, TemplateUrl, TemplateTypeKey, IsDefault, CreatedBy, DateCreated)
VALUES (NULL, NULL, N'Default layout', N'~/Views/Shared/_Layout.cshtml', 3, 1, 1, GETDATE())
INSERT INTO dbo.TemplateRegions (TemplateId, TemplateRegionName) VALUES (1, N'Main')
INSERT INTO dbo.TemplateRegions (TemplateId, TemplateRegionName) VALUES (1, N'Side')
UPDATE dbo.Templates SET DefaultRegionId = 1 WHERE TemplateId = 1
go
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'jpg', N'image/jpeg', 1)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'jpg', N'image/pjpeg', 1)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'png', N'image/png', 1)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'gif', N'image/gif', 1)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'bmp', N'image/bmp', 1)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'ico', N'image/x-icon', 1)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'svg', N'image/svg+xml', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'pdf', N'application/pdf', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'txt', N'text/plain', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'htm', N'text/html', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'css', N'text/css', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'js', N'application/javascript', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'xml', N'text/xml', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'zip', N'application/zip', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'doc', N'application/msword', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'docx', N'application/vnd.openxmlformats-officedocument.wordprocessingml.document', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'xls', N'application/vnd.ms-excel', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'xlsx', N'application/vnd.openxmlformats-officedocument.spreadsheetml.sheet', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'ppt', N'application/vnd.ms-powerpoint', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'swf', N'application/x-shockwave-flash', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'mp3', N'audio/mpeg', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'mp4', N'video/mp4', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'flv', N'video/x-flv', 0)
INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage) VALUES (N'bin', N'application/octet-stream', 0)
go
-- The admin map: one root (level 0) and the main menu items under it (level 1).
DECLARE @Root int
INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom) VALUES (NULL, N'Administration', N'/admin', 0, 1, 0, 0)
SET @Root = SCOPE_IDENTITY()
INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom) VALUES (@Root, N'Dashboard', N'/admin/cmsadminhome', 1, 1, 0, 0)
INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom) VALUES (@Root, N'Pages', N'/admin/cmspage', 2, 1, 0, 0)
INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom) VALUES (@Root, N'Media', N'/admin/cmsmedia', 3, 1, 0, 0)
INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom) VALUES (@Root, N'Contents', N'/admin/cmscontenttype', 4, 1, 0, 0)
INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom) VALUES (@Root, N'Templates', N'/admin/cmstemplate', 5, 1, 0, 0)
INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom) VALUES (@Root, N'Modules', N'/admin/cmsmodule', 6, 1, 0, 0)
INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom) VALUES (@Root, N'Users', N'/admin/cmsuser', 7, 1, 0, 0)
INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom) VALUES (@Root, N'User groups', N'/admin/cmsusergroup', 8, 1, 0, 0)
INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom) VALUES (@Root, N'Sites', N'/admin/cmssite', 9, 1, 0, 0)
INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom) VALUES (@Root, N'Domains', N'/admin/cmsdomain', 10, 1, 0, 0)
go
