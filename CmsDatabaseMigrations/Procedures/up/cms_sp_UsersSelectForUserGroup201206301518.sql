IF OBJECT_ID(N'dbo.cms_sp_UsersSelectForUserGroup', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_UsersSelectForUserGroup
go
CREATE PROCEDURE dbo.cms_sp_UsersSelectForUserGroup
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@UserGroupId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT u.UserId AS Id, u.*, u.IsInitial AS HasInitialPassword
	FROM dbo.Users u
	INNER JOIN dbo.UsersInGroups uig ON uig.UserId = u.UserId
	INNER JOIN dbo.UserGroups g ON g.UserGroupId = uig.UserGroupId
	-- without a group: the users that may open the admin area, and so approve in the workflow
	WHERE (uig.UserGroupId = @UserGroupId OR (@UserGroupId IS NULL AND g.GroupName = N'Administration access'))
		AND (@SiteGroupId IS NULL OR u.SiteGroupId IS NULL OR u.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR u.SiteId IS NULL OR u.SiteId = @SiteId)
	ORDER BY u.LoginName
END
go
