IF OBJECT_ID(N'dbo.cms_sp_GetUserForManagement', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_GetUserForManagement
go
CREATE PROCEDURE dbo.cms_sp_GetUserForManagement
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT u.UserId, u.SiteId, u.SiteGroupId, u.LoginName, u.UserEmail, u.Firstname, u.Lastname, u.Locale AS Locale,
		u.PasswordHash, u.PasswordSalt, u.IsInitial, u.IsEnabled, u.IsSystem, u.CreatedBy, u.DateCreated, u.LastUpdatedBy, u.DateLastUpdated
	FROM dbo.Users u
	WHERE u.UserId = @Id
	SELECT g.UserGroupId, g.SiteId, g.SiteGroupId, g.GroupName, g.IsEnabled, g.IsSystem, g.CreatedBy, g.DateCreated, g.LastUpdatedBy, g.DateLastUpdated
	FROM dbo.UserGroups g
	INNER JOIN dbo.UsersInGroups uig ON uig.UserGroupId = g.UserGroupId
	WHERE uig.UserId = @Id
	ORDER BY g.GroupName
END
go
