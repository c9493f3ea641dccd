IF OBJECT_ID(N'dbo.cms_sp_UserGetByEmail', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_UserGetByEmail
go
CREATE PROCEDURE dbo.cms_sp_UserGetByEmail
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@Email nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT u.UserId AS Id, u.*, u.IsInitial AS HasInitialPassword
	FROM dbo.Users u
	WHERE u.UserEmail = @Email
		AND (@SiteGroupId IS NULL OR u.SiteGroupId IS NULL OR u.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR u.SiteId IS NULL OR u.SiteId = @SiteId)
END
go
