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
	WHERE uig.UserGroupId = @UserGroupId
		AND (@SiteGroupId IS NULL OR u.SiteGroupId IS NULL OR u.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR u.SiteId IS NULL OR u.SiteId = @SiteId)
	ORDER BY u.LoginName
END
go
