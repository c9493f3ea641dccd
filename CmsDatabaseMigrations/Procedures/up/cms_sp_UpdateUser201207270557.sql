IF OBJECT_ID(N'dbo.cms_sp_UpdateUser', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_UpdateUser
go
CREATE PROCEDURE dbo.cms_sp_UpdateUser
	@UserId int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@LoginName nvarchar(255) = NULL,
	@UserEmail nvarchar(255) = NULL,
	@Firstname nvarchar(255) = NULL,
	@Lastname nvarchar(255) = NULL,
	@PasswordHash nvarchar(1000) = NULL,
	@PasswordSalt nvarchar(255) = NULL,
	@IsEnabled bit = NULL,
	@IsSystem bit = NULL,
	@IsInitial bit = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL,
	@Locale nvarchar(50) = NULL
AS
BEGIN
	SET NOCOUNT ON
	UPDATE dbo.Users
	SET SiteId = @SiteId,
		SiteGroupId = @SiteGroupId,
		LoginName = ISNULL(@LoginName, LoginName),
		UserEmail = ISNULL(@UserEmail, UserEmail),
		Firstname = ISNULL(@Firstname, Firstname),
		Lastname = @Lastname,
		IsEnabled = ISNULL(@IsEnabled, IsEnabled),
		IsSystem = ISNULL(@IsSystem, IsSystem),
		LastUpdatedBy = @LastUpdatedBy,
		DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
	WHERE UserId = @UserId
	-- A new password replaces the stored one and is no longer the initial one.
	IF @PasswordHash IS NOT NULL AND LEN(@PasswordHash) > 0
		UPDATE dbo.Users
		SET PasswordHash = @PasswordHash, PasswordSalt = @PasswordSalt, IsInitial = ISNULL(@IsInitial, 0)
		WHERE UserId = @UserId
	RETURN @UserId
END
go
