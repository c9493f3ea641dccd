IF OBJECT_ID(N'dbo.cms_sp_GetUsersForManagement', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_GetUsersForManagement
go
CREATE PROCEDURE dbo.cms_sp_GetUsersForManagement
	@CurrentPage int = NULL,
	@PageCapacity int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@SortField nvarchar(255) = NULL,
	@SortDirection nvarchar(50) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @First int, @Last int, @Desc bit, @Total int
	IF ISNULL(@CurrentPage, 0) < 1 SET @CurrentPage = 1
	SET @First = CASE WHEN ISNULL(@PageCapacity, 0) > 0 THEN (@CurrentPage - 1) * @PageCapacity + 1 ELSE 1 END
	SET @Last = CASE WHEN ISNULL(@PageCapacity, 0) > 0 THEN @First + @PageCapacity - 1 ELSE 2147483647 END
	SET @Desc = CASE WHEN @SortDirection IN (N'1', N'desc', N'descending') THEN 1 ELSE 0 END
	SELECT @Total = COUNT(*)
	FROM dbo.Users u
	WHERE (@SiteGroupId IS NULL OR u.SiteGroupId IS NULL OR u.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR u.SiteId IS NULL OR u.SiteId = @SiteId)
	SELECT x.TotalCount, x.UserId, x.SiteId, x.SiteGroupId, x.LoginName, x.UserEmail, x.Firstname, x.Lastname, x.Locale, x.IsEnabled, x.IsSystem,
		x.CreatedBy, x.DateCreated, x.LastUpdatedBy, x.DateLastUpdated, x.UserCreatedBy, x.UserLastUpdatedBy
	FROM (
		SELECT @Total AS TotalCount, u.UserId, u.SiteId, u.SiteGroupId, u.LoginName, u.UserEmail, u.Firstname, u.Lastname, CAST(NULL AS nvarchar(50)) AS Locale,
			u.IsEnabled, u.IsSystem, u.CreatedBy, u.DateCreated, u.LastUpdatedBy, u.DateLastUpdated,
			cu.LoginName AS UserCreatedBy, lu.LoginName AS UserLastUpdatedBy,
			ROW_NUMBER() OVER (ORDER BY
				CASE WHEN @Desc = 0 THEN (CASE @SortField WHEN N'UserEmail' THEN u.UserEmail WHEN N'Firstname' THEN u.Firstname WHEN N'Lastname' THEN u.Lastname ELSE u.LoginName END) END ASC,
				CASE WHEN @Desc = 1 THEN (CASE @SortField WHEN N'UserEmail' THEN u.UserEmail WHEN N'Firstname' THEN u.Firstname WHEN N'Lastname' THEN u.Lastname ELSE u.LoginName END) END DESC,
				u.UserId) AS RowNo
		FROM dbo.Users u
		LEFT JOIN dbo.Users cu ON cu.UserId = u.CreatedBy
		LEFT JOIN dbo.Users lu ON lu.UserId = u.LastUpdatedBy
		WHERE (@SiteGroupId IS NULL OR u.SiteGroupId IS NULL OR u.SiteGroupId = @SiteGroupId)
			AND (@SiteId IS NULL OR u.SiteId IS NULL OR u.SiteId = @SiteId)
	) x
	WHERE x.RowNo BETWEEN @First AND @Last
	ORDER BY x.RowNo
END
go
