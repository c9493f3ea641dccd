IF OBJECT_ID(N'dbo.cms_sp_GetUserAndUserGroups', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_GetUserAndUserGroups
go
CREATE PROCEDURE dbo.cms_sp_GetUserAndUserGroups
	@LoginName nvarchar(255) = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @UserId int
	SELECT TOP 1 @UserId = u.UserId
	FROM dbo.Users u
	WHERE u.LoginName = @LoginName AND u.IsEnabled = 1
		AND (@SiteGroupId IS NULL OR u.SiteGroupId IS NULL OR u.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR u.SiteId IS NULL OR u.SiteId = @SiteId)
	ORDER BY u.UserId
	SELECT u.UserId, u.SiteId, u.SiteGroupId, u.LoginName, u.UserEmail, u.Firstname, u.Lastname, u.Locale AS Locale,
		u.PasswordHash, u.PasswordSalt, u.IsInitial, u.IsEnabled, u.IsSystem, u.CreatedBy, u.DateCreated, u.LastUpdatedBy, u.DateLastUpdated
	FROM dbo.Users u
	WHERE u.UserId = @UserId
	SELECT g.UserGroupId, g.SiteId, g.SiteGroupId, g.GroupName, g.IsEnabled, g.IsSystem, g.CreatedBy, g.DateCreated, g.LastUpdatedBy, g.DateLastUpdated
	FROM dbo.UserGroups g
	INNER JOIN dbo.UsersInGroups uig ON uig.UserGroupId = g.UserGroupId
	WHERE uig.UserId = @UserId
	ORDER BY g.GroupName
END
go
