IF OBJECT_ID(N'dbo.cms_sp_CreateUser', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_CreateUser
go
CREATE PROCEDURE dbo.cms_sp_CreateUser
	@UserId int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@LoginName nvarchar(255) = NULL,
	@UserEmail nvarchar(255) = NULL,
	@Firstname nvarchar(255) = NULL,
	@Lastname nvarchar(255) = NULL,
	@PasswordHash nvarchar(1000) = NULL,
	@PasswordSalt nvarchar(255) = NULL,
	@IsSystem bit = NULL,
	@IsEnabled bit = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@IsInitial bit = NULL,
	@Locale nvarchar(50) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	INSERT INTO dbo.Users (SiteId, SiteGroupId, LoginName, UserEmail, Firstname, Lastname, PasswordHash, PasswordSalt, IsInitial, IsEnabled, IsSystem, CreatedBy, DateCreated)
	VALUES (@SiteId, @SiteGroupId, @LoginName, @UserEmail, @Firstname, @Lastname, ISNULL(@PasswordHash, N''), @PasswordSalt, ISNULL(@IsInitial, 0), ISNULL(@IsEnabled, 1),
		ISNULL(@IsSystem, 0), ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
