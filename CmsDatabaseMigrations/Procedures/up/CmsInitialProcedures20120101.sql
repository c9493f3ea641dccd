-- Procedures that no dated migration script creates. Procedures of entities read through the
-- generic mapper return the key as Id and the other columns under their property names.
CREATE PROCEDURE dbo.cms_sp_SiteGroupSelectAll
AS
BEGIN
	SET NOCOUNT ON
	SELECT sg.SiteGroupId AS Id, sg.SiteGroupName, sg.CreatedBy, sg.DateCreated, sg.LastUpdatedBy, sg.DateLastUpdated
	FROM dbo.SiteGroups sg
	ORDER BY sg.SiteGroupName
END
go
CREATE PROCEDURE dbo.cms_sp_SiteGroupSelectOne
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT sg.SiteGroupId AS Id, sg.SiteGroupName, sg.CreatedBy, sg.DateCreated, sg.LastUpdatedBy, sg.DateLastUpdated
	FROM dbo.SiteGroups sg
	WHERE sg.SiteGroupId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_SiteSelectAll
AS
BEGIN
	SET NOCOUNT ON
	SELECT s.SiteId AS Id, s.SiteGroupId, s.SiteName, s.CreatedBy, s.DateCreated, s.LastUpdatedBy, s.DateLastUpdated
	FROM dbo.Sites s
	ORDER BY s.SiteName
END
go
CREATE PROCEDURE dbo.cms_sp_SiteSelectOne
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT s.SiteId AS Id, s.SiteGroupId, s.SiteName, s.CreatedBy, s.DateCreated, s.LastUpdatedBy, s.DateLastUpdated
	FROM dbo.Sites s
	WHERE s.SiteId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_SiteSave
	@Id int = NULL,
	@SiteGroupId int = NULL,
	@SiteName nvarchar(255) = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	UPDATE dbo.Sites
	SET SiteGroupId = ISNULL(@SiteGroupId, SiteGroupId),
		SiteName = ISNULL(@SiteName, SiteName),
		LastUpdatedBy = @LastUpdatedBy,
		DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
	WHERE SiteId = @Id
	RETURN @Id
END
go
CREATE PROCEDURE dbo.cms_sp_SiteSelectForUser
	@UserId int = NULL,
	@Action nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT s.SiteId AS Id, s.SiteGroupId, s.SiteName, s.CreatedBy, s.DateCreated, s.LastUpdatedBy, s.DateLastUpdated
	FROM dbo.Sites s
	WHERE EXISTS (
		SELECT 1
		FROM dbo.UsersInGroups uig
		INNER JOIN dbo.UserGroups g ON g.UserGroupId = uig.UserGroupId
		WHERE uig.UserId = @UserId AND g.GroupName = @Action AND g.IsEnabled = 1
			AND (g.SiteGroupId IS NULL OR g.SiteGroupId = s.SiteGroupId)
			AND (g.SiteId IS NULL OR g.SiteId = s.SiteId))
	ORDER BY s.SiteName
END
go
CREATE PROCEDURE dbo.cms_sp_SiteSelectForHostname
	@Hostname nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP 1 s.SiteId AS Id, s.SiteGroupId, s.SiteName, s.CreatedBy, s.DateCreated, s.LastUpdatedBy, s.DateLastUpdated
	FROM dbo.Sites s
	INNER JOIN dbo.Domains d ON d.SiteId = s.SiteId
	WHERE d.Hostname = @Hostname
	ORDER BY d.DomainId
END
go
CREATE PROCEDURE dbo.cms_sp_DomainSelectAll
AS
BEGIN
	SET NOCOUNT ON
	SELECT d.DomainId AS Id, d.SiteId, d.Hostname, d.CreatedBy, d.DateCreated, d.LastUpdatedBy, d.DateLastUpdated
	FROM dbo.Domains d
	ORDER BY d.Hostname
END
go
CREATE PROCEDURE dbo.cms_sp_DomainSelectOne
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT d.DomainId AS Id, d.SiteId, d.Hostname, d.CreatedBy, d.DateCreated, d.LastUpdatedBy, d.DateLastUpdated
	FROM dbo.Domains d
	WHERE d.DomainId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_DomainGetBySiteId
	@SiteId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT d.DomainId AS Id, d.SiteId, d.Hostname, d.CreatedBy, d.DateCreated, d.LastUpdatedBy, d.DateLastUpdated
	FROM dbo.Domains d
	WHERE d.SiteId = @SiteId
	ORDER BY d.Hostname
END
go
CREATE PROCEDURE dbo.cms_sp_DomainAdd
	@Id int = NULL,
	@SiteId int = NULL,
	@Hostname nvarchar(255) = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	INSERT INTO dbo.Domains (SiteId, Hostname, CreatedBy, DateCreated)
	VALUES (@SiteId, @Hostname, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_DomainDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM dbo.Domains WHERE DomainId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_SiteAdminMapSelectAll
AS
BEGIN
	SET NOCOUNT ON
	SELECT m.SiteAdminMapId AS Id, m.ParentNodeId, m.NodeTitle, m.NodeUrl, m.NodeOrder, m.IsVisible, m.IsSpecial, m.IsCustom,
		CASE WHEN m.ParentNodeId IS NULL THEN 0 WHEN p.ParentNodeId IS NULL THEN 1 ELSE 2 END AS [Level],
		CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.SiteAdminMaps c WHERE c.ParentNodeId = m.SiteAdminMapId) THEN 1 ELSE 0 END AS bit) AS HasChildren
	FROM dbo.SiteAdminMaps m
	LEFT JOIN dbo.SiteAdminMaps p ON p.SiteAdminMapId = m.ParentNodeId
	ORDER BY m.NodeOrder, m.SiteAdminMapId
END
go
CREATE PROCEDURE dbo.cms_sp_SiteAdminMapSelectOne
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT m.SiteAdminMapId AS Id, m.ParentNodeId, m.NodeTitle, m.NodeUrl, m.NodeOrder, m.IsVisible, m.IsSpecial, m.IsCustom,
		CASE WHEN m.ParentNodeId IS NULL THEN 0 WHEN p.ParentNodeId IS NULL THEN 1 ELSE 2 END AS [Level],
		CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.SiteAdminMaps c WHERE c.ParentNodeId = m.SiteAdminMapId) THEN 1 ELSE 0 END AS bit) AS HasChildren
	FROM dbo.SiteAdminMaps m
	LEFT JOIN dbo.SiteAdminMaps p ON p.SiteAdminMapId = m.ParentNodeId
	WHERE m.SiteAdminMapId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_SiteAdminMapSelectForUser
	@UserId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT m.SiteAdminMapId AS Id, m.ParentNodeId, m.NodeTitle, m.NodeUrl, m.NodeOrder, m.IsVisible, m.IsSpecial, m.IsCustom,
		CASE WHEN m.ParentNodeId IS NULL THEN 0 WHEN p.ParentNodeId IS NULL THEN 1 ELSE 2 END AS [Level],
		CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.SiteAdminMaps c WHERE c.ParentNodeId = m.SiteAdminMapId) THEN 1 ELSE 0 END AS bit) AS HasChildren
	FROM dbo.SiteAdminMaps m
	LEFT JOIN dbo.SiteAdminMaps p ON p.SiteAdminMapId = m.ParentNodeId
	WHERE EXISTS (SELECT 1 FROM dbo.Users u WHERE u.UserId = @UserId AND u.IsEnabled = 1)
	ORDER BY m.NodeOrder, m.SiteAdminMapId
END
go
CREATE PROCEDURE dbo.cms_sp_SiteAdminMapCreate
	@Id int = NULL,
	@ParentNodeId int = NULL,
	@NodeTitle nvarchar(255) = NULL,
	@NodeUrl nvarchar(1000) = NULL,
	@NodeOrder int = NULL,
	@IsVisible bit = NULL,
	@IsSpecial bit = NULL,
	@IsCustom bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	INSERT INTO dbo.SiteAdminMaps (ParentNodeId, NodeTitle, NodeUrl, NodeOrder, IsVisible, IsSpecial, IsCustom)
	VALUES (@ParentNodeId, @NodeTitle, ISNULL(@NodeUrl, ''), ISNULL(@NodeOrder, 0), ISNULL(@IsVisible, 1), ISNULL(@IsSpecial, 0), ISNULL(@IsCustom, 1))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_SiteAdminMapSave
	@Id int = NULL,
	@ParentNodeId int = NULL,
	@NodeTitle nvarchar(255) = NULL,
	@NodeUrl nvarchar(1000) = NULL,
	@NodeOrder int = NULL,
	@IsVisible bit = NULL,
	@IsSpecial bit = NULL,
	@IsCustom bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	UPDATE dbo.SiteAdminMaps
	SET ParentNodeId = @ParentNodeId,
		NodeTitle = ISNULL(@NodeTitle, NodeTitle),
		NodeUrl = ISNULL(@NodeUrl, NodeUrl),
		NodeOrder = ISNULL(@NodeOrder, NodeOrder),
		IsVisible = ISNULL(@IsVisible, IsVisible),
		IsSpecial = ISNULL(@IsSpecial, IsSpecial),
		IsCustom = ISNULL(@IsCustom, IsCustom)
	WHERE SiteAdminMapId = @Id
	RETURN @Id
END
go
CREATE PROCEDURE dbo.cms_sp_UserGroupSelectAll
	@SiteId int = NULL,
	@SiteGroupId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT g.UserGroupId AS Id, g.SiteId, g.SiteGroupId, g.GroupName, g.IsEnabled, g.IsSystem, g.CreatedBy, g.DateCreated, g.LastUpdatedBy, g.DateLastUpdated
	FROM dbo.UserGroups g
	WHERE (@SiteGroupId IS NULL OR g.SiteGroupId IS NULL OR g.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR g.SiteId IS NULL OR g.SiteId = @SiteId)
	ORDER BY g.GroupName
END
go
CREATE PROCEDURE dbo.cms_sp_UserGroupSelectOne
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT g.UserGroupId AS Id, g.SiteId, g.SiteGroupId, g.GroupName, g.IsEnabled, g.IsSystem, g.CreatedBy, g.DateCreated, g.LastUpdatedBy, g.DateLastUpdated
	FROM dbo.UserGroups g
	WHERE g.UserGroupId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_UserGroupAdd
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@GroupName nvarchar(255) = NULL,
	@IsEnabled bit = NULL,
	@IsSystem bit = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	INSERT INTO dbo.UserGroups (SiteId, SiteGroupId, GroupName, IsEnabled, IsSystem, CreatedBy, DateCreated)
	VALUES (@SiteId, @SiteGroupId, @GroupName, ISNULL(@IsEnabled, 1), ISNULL(@IsSystem, 0), ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_UserGroupSave
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@GroupName nvarchar(255) = NULL,
	@IsEnabled bit = NULL,
	@IsSystem bit = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	UPDATE dbo.UserGroups
	SET SiteId = @SiteId,
		SiteGroupId = @SiteGroupId,
		GroupName = ISNULL(@GroupName, GroupName),
		IsEnabled = ISNULL(@IsEnabled, IsEnabled),
		IsSystem = ISNULL(@IsSystem, IsSystem),
		LastUpdatedBy = @LastUpdatedBy,
		DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
	WHERE UserGroupId = @Id
	RETURN @Id
END
go
CREATE PROCEDURE dbo.cms_sp_UserGroupDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM dbo.UsersInGroups WHERE UserGroupId = @Id
	DELETE FROM dbo.UserGroups WHERE UserGroupId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_UserSelectAll
AS
BEGIN
	SET NOCOUNT ON
	SELECT u.UserId AS Id, u.*, u.IsInitial AS HasInitialPassword
	FROM dbo.Users u
	ORDER BY u.LoginName
END
go
CREATE PROCEDURE dbo.cms_sp_UserDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM dbo.UsersInGroups WHERE UserId = @Id
	DELETE FROM dbo.Users WHERE UserId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_UserAssignGroups
	@UserId int = NULL,
	@UserGroupIds nvarchar(max) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @List nvarchar(max)
	SET @List = ',' + REPLACE(REPLACE(ISNULL(@UserGroupIds, ''), ' ', ''), ';', ',') + ','
	INSERT INTO dbo.UsersInGroups (UserId, UserGroupId)
	SELECT @UserId, g.UserGroupId
	FROM dbo.UserGroups g
	WHERE @List LIKE '%,' + CAST(g.UserGroupId AS nvarchar(20)) + ',%'
		AND NOT EXISTS (SELECT 1 FROM dbo.UsersInGroups x WHERE x.UserId = @UserId AND x.UserGroupId = g.UserGroupId)
END
go
CREATE PROCEDURE dbo.cms_sp_UserRemoveGroups
	@UserId int = NULL,
	@UserGroupIds nvarchar(max) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @List nvarchar(max)
	SET @List = ',' + REPLACE(REPLACE(ISNULL(@UserGroupIds, ''), ' ', ''), ';', ',') + ','
	DELETE FROM dbo.UsersInGroups
	WHERE UserId = @UserId
		AND @List LIKE '%,' + CAST(UserGroupId AS nvarchar(20)) + ',%'
END
go
CREATE PROCEDURE dbo.cms_sp_MimeTypeSelectAll
AS
BEGIN
	SET NOCOUNT ON
	SELECT m.MimeTypeId AS Id, m.MimeTypeName, m.ContentType, m.IsImage
	FROM dbo.MimeTypes m
	ORDER BY m.MimeTypeName
END
go
CREATE PROCEDURE dbo.cms_sp_MimeTypeAdd
	@Id int = NULL,
	@MimeTypeName nvarchar(255) = NULL,
	@ContentType nvarchar(255) = NULL,
	@IsImage bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	INSERT INTO dbo.MimeTypes (MimeTypeName, ContentType, IsImage)
	VALUES (@MimeTypeName, @ContentType, ISNULL(@IsImage, 0))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_GetMimeTypeForContentType
	@ContentType nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP 1 m.MimeTypeId AS Id, m.MimeTypeName, m.ContentType, m.IsImage
	FROM dbo.MimeTypes m
	WHERE m.ContentType = @ContentType
	ORDER BY m.MimeTypeId
END
go
CREATE PROCEDURE dbo.cms_sp_MediaContentTagSelectAll
AS
BEGIN
	SET NOCOUNT ON
	SELECT t.MediaContentTagId AS Id, t.TagName
	FROM dbo.MediaContentTags t
	ORDER BY t.TagName
END
go
CREATE PROCEDURE dbo.cms_sp_MediaContentTagSelectOne
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT t.MediaContentTagId AS Id, t.TagName
	FROM dbo.MediaContentTags t
	WHERE t.MediaContentTagId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_MediaContentTagAdd
	@Id int = NULL,
	@TagName nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	INSERT INTO dbo.MediaContentTags (TagName) VALUES (@TagName)
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_MediaContentTagSave
	@Id int = NULL,
	@TagName nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	UPDATE dbo.MediaContentTags SET TagName = @TagName WHERE MediaContentTagId = @Id
	RETURN @Id
END
go
CREATE PROCEDURE dbo.cms_sp_MediaContentTagDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM dbo.MediaContentTagLinks WHERE MediaContentTagId = @Id
	DELETE FROM dbo.MediaContentTags WHERE MediaContentTagId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_MediaFileAdd
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@MimeTypeId int = NULL,
	@ContentType nvarchar(255) = NULL,
	@OriginalFileName nvarchar(1000) = NULL,
	@LinkedFileName nvarchar(1000) = NULL,
	@FileSize bigint = NULL,
	@Height int = NULL,
	@Width int = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	IF @MimeTypeId IS NULL AND @ContentType IS NOT NULL
		SELECT TOP 1 @MimeTypeId = MimeTypeId FROM dbo.MimeTypes WHERE ContentType = @ContentType ORDER BY MimeTypeId
	INSERT INTO dbo.MediaFiles (SiteId, SiteGroupId, MimeTypeId, OriginalFileName, LinkedFileName, FileSize, Height, Width, CreatedBy, DateCreated)
	VALUES (@SiteId, @SiteGroupId, @MimeTypeId, @OriginalFileName, @LinkedFileName, ISNULL(@FileSize, 0), @Height, @Width, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_MediaFileSelectAll
	@SiteGroupId int = NULL,
	@SiteId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT f.MediaFileId, f.SiteId, f.SiteGroupId, f.MimeTypeId, f.OriginalFileName, f.LinkedFileName, f.FileSize, f.Height, f.Width,
		f.CreatedBy, f.DateCreated, f.LastUpdatedBy, f.DateLastUpdated, m.ContentType, m.MimeTypeName, m.IsImage
	FROM dbo.MediaFiles f
	LEFT JOIN dbo.MimeTypes m ON m.MimeTypeId = f.MimeTypeId
	WHERE (@SiteGroupId IS NULL OR f.SiteGroupId IS NULL OR f.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR f.SiteId IS NULL OR f.SiteId = @SiteId)
	ORDER BY f.MediaFileId
END
go
CREATE PROCEDURE dbo.cms_sp_MediaContentFileLinkAdd
	@Id int = NULL,
	@MediaContentId int = NULL,
	@MediaFileId int = NULL,
	@IsPrimary bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	IF ISNULL(@IsPrimary, 0) = 1
		UPDATE dbo.MediaContentFileLinks SET IsPrimary = 0 WHERE MediaContentId = @MediaContentId
	INSERT INTO dbo.MediaContentFileLinks (MediaContentId, MediaFileId, IsPrimary)
	VALUES (@MediaContentId, @MediaFileId, ISNULL(@IsPrimary, 0))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_MediaContentDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM dbo.MediaContentTagLinks WHERE MediaContentId = @Id
	DELETE FROM dbo.MediaContentFileLinks WHERE MediaContentId = @Id
	DELETE FROM dbo.MediaContents WHERE MediaContentId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_DashboardSelectAll
AS
BEGIN
	SET NOCOUNT ON
	SELECT d.DashboardId AS Id, d.DashboardName, d.Description, d.LoadUrl, d.AdminUrl, d.Width, d.CreatedBy, d.DateCreated, d.LastUpdatedBy, d.DateLastUpdated
	FROM dbo.Dashboards d
	ORDER BY d.DashboardId
END
go
CREATE PROCEDURE dbo.cms_sp_DashboardSelectForUser
	@UserId int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT d.DashboardId AS Id, d.DashboardName, d.Description, d.LoadUrl, d.AdminUrl, d.Width, d.CreatedBy, d.DateCreated, d.LastUpdatedBy, d.DateLastUpdated
	FROM dbo.Dashboards d
	WHERE EXISTS (SELECT 1 FROM dbo.Users u WHERE u.UserId = @UserId AND u.IsEnabled = 1)
	ORDER BY d.DashboardId
END
go
CREATE PROCEDURE dbo.cms_sp_TemplateSelectAll
	@SiteId int = NULL,
	@SiteGroupId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT t.TemplateId, t.SiteId, t.SiteGroupId, t.TemplateName, t.TemplateUrl, t.TemplateTypeKey, t.IsDefault, t.DefaultRegionId,
		t.CreatedBy, t.DateCreated, t.LastUpdatedBy, t.DateLastUpdated,
		(SELECT COUNT(*) FROM dbo.TemplateRegions r WHERE r.TemplateId = t.TemplateId) AS TemplateRegionsCount
	FROM dbo.Templates t
	WHERE (@SiteGroupId IS NULL OR t.SiteGroupId IS NULL OR t.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR t.SiteId IS NULL OR t.SiteId = @SiteId)
	ORDER BY t.TemplateName
END
go
CREATE PROCEDURE dbo.cms_sp_TemplateSelectOne
	@TemplateId int = NULL,
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SET @TemplateId = ISNULL(@TemplateId, @Id)
	SELECT t.TemplateId, t.SiteId, t.SiteGroupId, t.TemplateName, t.TemplateUrl, t.TemplateTypeKey, t.IsDefault, t.DefaultRegionId,
		t.CreatedBy, t.DateCreated, t.LastUpdatedBy, t.DateLastUpdated,
		(SELECT COUNT(*) FROM dbo.TemplateRegions r WHERE r.TemplateId = t.TemplateId) AS TemplateRegionsCount
	FROM dbo.Templates t
	WHERE t.TemplateId = @TemplateId
	SELECT r.TemplateRegionId, r.TemplateId, r.TemplateRegionName
	FROM dbo.TemplateRegions r
	WHERE r.TemplateId = @TemplateId
	ORDER BY r.TemplateRegionId
END
go
CREATE PROCEDURE dbo.cms_sp_TemplateSave
	@TemplateId int = NULL,
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@TemplateRegions nvarchar(max) = NULL,
	@TemplareRegionDelimiter nvarchar(10) = NULL,
	@TemplateName nvarchar(255) = NULL,
	@TemplateUrl nvarchar(1000) = NULL,
	@TemplateTypeKey int = NULL,
	@IsDefault bit = NULL,
	@DefaultRegionId int = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Rest nvarchar(max), @Name nvarchar(255), @Pos int
	SET @TemplateId = ISNULL(@TemplateId, @Id)
	IF ISNULL(@IsDefault, 0) = 1
		UPDATE dbo.Templates SET IsDefault = 0 WHERE TemplateId <> @TemplateId AND ISNULL(SiteId, 0) = ISNULL(@SiteId, 0)
	UPDATE dbo.Templates
	SET SiteId = @SiteId,
		SiteGroupId = @SiteGroupId,
		TemplateName = ISNULL(@TemplateName, TemplateName),
		TemplateUrl = ISNULL(@TemplateUrl, TemplateUrl),
		TemplateTypeKey = ISNULL(@TemplateTypeKey, TemplateTypeKey),
		IsDefault = ISNULL(@IsDefault, IsDefault),
		DefaultRegionId = @DefaultRegionId,
		LastUpdatedBy = @LastUpdatedBy,
		DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
	WHERE TemplateId = @TemplateId
	IF @TemplateRegions IS NOT NULL
	BEGIN
		SET @TemplareRegionDelimiter = ISNULL(@TemplareRegionDelimiter, ';')
		SET @Rest = @TemplateRegions + @TemplareRegionDelimiter
		WHILE LEN(@Rest) > 0
		BEGIN
			SET @Pos = CHARINDEX(@TemplareRegionDelimiter, @Rest)
			SET @Name = LTRIM(RTRIM(SUBSTRING(@Rest, 1, @Pos - 1)))
			SET @Rest = SUBSTRING(@Rest, @Pos + LEN(@TemplareRegionDelimiter), LEN(@Rest))
			IF LEN(@Name) > 0 AND NOT EXISTS (SELECT 1 FROM dbo.TemplateRegions WHERE TemplateId = @TemplateId AND TemplateRegionName = @Name)
				INSERT INTO dbo.TemplateRegions (TemplateId, TemplateRegionName) VALUES (@TemplateId, @Name)
		END
		DELETE FROM dbo.TemplateRegions
		WHERE TemplateId = @TemplateId
			AND @TemplareRegionDelimiter + @TemplateRegions + @TemplareRegionDelimiter NOT LIKE '%' + @TemplareRegionDelimiter + TemplateRegionName + @TemplareRegionDelimiter + '%'
	END
	RETURN @TemplateId
END
go
CREATE PROCEDURE dbo.cms_sp_TemplateDelete
	@Id int = NULL,
	@TemplateId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SET @Id = ISNULL(@Id, @TemplateId)
	DELETE FROM dbo.TemplateRegions WHERE TemplateId = @Id
	DELETE FROM dbo.Templates WHERE TemplateId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_TemplateRegionSelectAll
	@TemplateId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT r.TemplateRegionId AS Id, r.TemplateId, r.TemplateRegionName
	FROM dbo.TemplateRegions r
	WHERE @TemplateId IS NULL OR r.TemplateId = @TemplateId
	ORDER BY r.TemplateId, r.TemplateRegionId
END
go
CREATE PROCEDURE dbo.cms_sp_ModuleSelectAll
	@SiteId int = NULL,
	@SiteGroupId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT m.ModuleId AS Id, m.SiteId, m.SiteGroupId, m.ModuleName, m.ModuleDescription, m.ModuleViewParameters, m.PackageId,
		m.CreatedBy, m.DateCreated, m.LastUpdatedBy, m.DateLastUpdated
	FROM dbo.Modules m
	WHERE (@SiteGroupId IS NULL OR m.SiteGroupId IS NULL OR m.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR m.SiteId IS NULL OR m.SiteId = @SiteId)
	ORDER BY m.ModuleName
END
go
CREATE PROCEDURE dbo.cms_sp_ModuleSelectOne
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT m.ModuleId AS Id, m.SiteId, m.SiteGroupId, m.ModuleName, m.ModuleDescription, m.ModuleViewParameters, m.PackageId,
		m.CreatedBy, m.DateCreated, m.LastUpdatedBy, m.DateLastUpdated
	FROM dbo.Modules m
	WHERE m.ModuleId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_ModuleAdd
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@ModuleName nvarchar(255) = NULL,
	@ModuleDescription nvarchar(max) = NULL,
	@ModuleViewParameters nvarchar(max) = NULL,
	@PackageId nvarchar(255) = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	INSERT INTO dbo.Modules (SiteId, SiteGroupId, ModuleName, ModuleDescription, ModuleViewParameters, PackageId, CreatedBy, DateCreated)
	VALUES (@SiteId, @SiteGroupId, @ModuleName, @ModuleDescription, @ModuleViewParameters, @PackageId, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_ModuleSave
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@ModuleName nvarchar(255) = NULL,
	@ModuleDescription nvarchar(max) = NULL,
	@ModuleViewParameters nvarchar(max) = NULL,
	@PackageId nvarchar(255) = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	UPDATE dbo.Modules
	SET SiteId = @SiteId,
		SiteGroupId = @SiteGroupId,
		ModuleName = ISNULL(@ModuleName, ModuleName),
		ModuleDescription = @ModuleDescription,
		ModuleViewParameters = @ModuleViewParameters,
		PackageId = @PackageId,
		LastUpdatedBy = @LastUpdatedBy,
		DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
	WHERE ModuleId = @Id
	RETURN @Id
END
go
CREATE PROCEDURE dbo.cms_sp_ModuleDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM dbo.PageControls WHERE ModuleId = @Id
	DELETE FROM dbo.Modules WHERE ModuleId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_PageControlAdd
	@Id int = NULL,
	@PageId int = NULL,
	@TemplateRegionId int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@SystemLanguageId int = NULL,
	@ModuleId int = NULL,
	@PageControlTypeKey int = NULL,
	@PageControlViewValue nvarchar(max) = NULL,
	@PageControlModelValue nvarchar(max) = NULL,
	@PageControlContentId int = NULL,
	@PageControlContent nvarchar(max) = NULL,
	@PageControlOrder int = NULL,
	@AdminCaption nvarchar(255) = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	IF @PageControlOrder IS NULL
		SELECT @PageControlOrder = ISNULL(MAX(PageControlOrder), 0) + 1 FROM dbo.PageControls WHERE PageId = @PageId AND TemplateRegionId = @TemplateRegionId
	INSERT INTO dbo.PageControls (PageId, TemplateRegionId, SiteId, SiteGroupId, SystemLanguageId, ModuleId, PageControlTypeKey,
		PageControlViewValue, PageControlModelValue, PageControlContentId, PageControlContent, PageControlOrder, AdminCaption, CreatedBy, DateCreated)
	VALUES (@PageId, @TemplateRegionId, @SiteId, @SiteGroupId, @SystemLanguageId, @ModuleId, ISNULL(@PageControlTypeKey, 0),
		@PageControlViewValue, @PageControlModelValue, @PageControlContentId, @PageControlContent, @PageControlOrder, @AdminCaption, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_PageControlSelectOne
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT pc.PageControlId AS Id, pc.*
	FROM dbo.PageControls pc
	WHERE pc.PageControlId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_PageControlDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM dbo.PageControls WHERE PageControlId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_PageControlsSelectByPageId
	@PageId int = NULL,
	@IsInAdministrationArea bit = NULL,
	@ContentType nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT pc.PageControlId AS Id, pc.*
	FROM dbo.PageControls pc
	WHERE pc.PageId = @PageId
	ORDER BY pc.TemplateRegionId, pc.PageControlOrder, pc.PageControlId
END
go
CREATE PROCEDURE dbo.cms_sp_PageControlMove
	@PageControlId int = NULL,
	@IsMoveUp bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @PageId int, @RegionId int, @Order int, @OtherId int, @OtherOrder int
	SELECT @PageId = PageId, @RegionId = TemplateRegionId, @Order = PageControlOrder
	FROM dbo.PageControls WHERE PageControlId = @PageControlId
	IF @PageId IS NULL RETURN
	IF ISNULL(@IsMoveUp, 0) = 1
		SELECT TOP 1 @OtherId = PageControlId, @OtherOrder = PageControlOrder
		FROM dbo.PageControls
		WHERE PageId = @PageId AND TemplateRegionId = @RegionId AND PageControlId <> @PageControlId
			AND (PageControlOrder < @Order OR (PageControlOrder = @Order AND PageControlId < @PageControlId))
		ORDER BY PageControlOrder DESC, PageControlId DESC
	ELSE
		SELECT TOP 1 @OtherId = PageControlId, @OtherOrder = PageControlOrder
		FROM dbo.PageControls
		WHERE PageId = @PageId AND TemplateRegionId = @RegionId AND PageControlId <> @PageControlId
			AND (PageControlOrder > @Order OR (PageControlOrder = @Order AND PageControlId > @PageControlId))
		ORDER BY PageControlOrder, PageControlId
	IF @OtherId IS NULL RETURN
	IF @OtherOrder = @Order
		SET @OtherOrder = CASE WHEN ISNULL(@IsMoveUp, 0) = 1 THEN @Order - 1 ELSE @Order + 1 END
	UPDATE dbo.PageControls SET PageControlOrder = @OtherOrder WHERE PageControlId = @PageControlId
	UPDATE dbo.PageControls SET PageControlOrder = @Order WHERE PageControlId = @OtherId
END
go
CREATE PROCEDURE dbo.cms_sp_PageDelete
	@Id int = NULL,
	@PageId int = NULL,
	@PageTypeParameter nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @PublicPageId int
	SET @PageId = ISNULL(@PageId, @Id)
	SET @PageTypeParameter = ISNULL(@PageTypeParameter, 'Page')
	SELECT @PublicPageId = PublicPageId FROM dbo.Pages WHERE PageId = @PageId
	UPDATE er SET IsDeleted = 1
	FROM dbo.EntityRevisions er
	INNER JOIN dbo.Pages p ON p.PageId = er.EntityId
	WHERE er.EntityTypeParameter = @PageTypeParameter AND p.PublicPageId = @PublicPageId
END
go
CREATE PROCEDURE dbo.cms_sp_PageReallocate
	@PageId int = NULL,
	@MoveToPageId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	-- Gives the page the new parent @MoveToPageId (the root when there is no such page); it comes
	-- last among the new parent's children, and its descendants follow its change of level.
	DECLARE @PublicPageId int, @ParentPublicId int, @NewLevel smallint, @OldLevel smallint
	SELECT @PublicPageId = PublicPageId, @OldLevel = PageLevel FROM dbo.Pages WHERE PageId = @PageId
	SELECT @ParentPublicId = PublicPageId, @NewLevel = PageLevel + 1 FROM dbo.Pages WHERE PageId = @MoveToPageId
	IF @PublicPageId IS NULL OR @ParentPublicId = @PublicPageId RETURN
	SET @NewLevel = ISNULL(@NewLevel, 0)
	UPDATE dbo.Pages
	SET ParentPageId = @ParentPublicId,
		PageLevel = @NewLevel,
		PageOrder = (SELECT ISNULL(MAX(x.PageOrder), 0) + 1 FROM dbo.Pages x
			WHERE ((@ParentPublicId IS NULL AND x.ParentPageId IS NULL) OR x.ParentPageId = @ParentPublicId) AND x.PublicPageId <> @PublicPageId)
	WHERE PublicPageId = @PublicPageId
	UPDATE d SET PageLevel = d.PageLevel + (@NewLevel - @OldLevel)
	FROM dbo.Pages d
	WHERE d.ParentPageId = @PublicPageId
		OR d.ParentPageId IN (SELECT c.PublicPageId FROM dbo.Pages c WHERE c.ParentPageId = @PublicPageId)
END
go
CREATE PROCEDURE dbo.cms_sp_PageMove
	@PageId int = NULL,
	@MoveToPageId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	-- Puts the page just before the page @MoveToPageId, among that page's siblings.
	DECLARE @PublicPageId int, @TargetPublicId int, @ParentPageId int, @TargetOrder int, @TargetLevel smallint
	SELECT @PublicPageId = PublicPageId FROM dbo.Pages WHERE PageId = @PageId
	SELECT @TargetPublicId = PublicPageId, @ParentPageId = ParentPageId, @TargetOrder = PageOrder, @TargetLevel = PageLevel
	FROM dbo.Pages WHERE PageId = @MoveToPageId
	IF @PublicPageId IS NULL OR @TargetPublicId IS NULL OR @PublicPageId = @TargetPublicId RETURN
	UPDATE dbo.Pages SET PageOrder = PageOrder + 1
	WHERE ((@ParentPageId IS NULL AND ParentPageId IS NULL) OR ParentPageId = @ParentPageId)
		AND PageOrder >= @TargetOrder AND PublicPageId <> @PublicPageId
	UPDATE dbo.Pages SET PageOrder = @TargetOrder, ParentPageId = @ParentPageId, PageLevel = @TargetLevel
	WHERE PublicPageId = @PublicPageId
END
go
CREATE PROCEDURE dbo.cms_sp_PageRevisionSave
	@EntityId int = NULL,
	@EntityType nvarchar(255) = NULL,
	@ControlType nvarchar(255) = NULL,
	@IsLatestRevision bit = NULL,
	@IsLatestCompletedRevision bit = NULL,
	@WorkflowId uniqueidentifier = NULL,
	@IsDeleted bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @PublicPageId int
	SET @EntityType = ISNULL(@EntityType, 'Page')
	SELECT @PublicPageId = PublicPageId FROM dbo.Pages WHERE PageId = @EntityId
	IF NOT EXISTS (SELECT 1 FROM dbo.EntityRevisions WHERE EntityId = @EntityId AND EntityTypeParameter = @EntityType)
		INSERT INTO dbo.EntityRevisions (EntityId, EntityTypeParameter, IsDeleted, IsLatestRevision, IsLatestCompletedRevision, IsPublished)
		VALUES (@EntityId, @EntityType, 0, 1, 0, 0)
	IF ISNULL(@IsLatestRevision, 0) = 1
		UPDATE er SET IsLatestRevision = 0
		FROM dbo.EntityRevisions er INNER JOIN dbo.Pages p ON p.PageId = er.EntityId
		WHERE er.EntityTypeParameter = @EntityType AND p.PublicPageId = @PublicPageId AND er.EntityId <> @EntityId
	IF ISNULL(@IsLatestCompletedRevision, 0) = 1
		UPDATE er SET IsLatestCompletedRevision = 0
		FROM dbo.EntityRevisions er INNER JOIN dbo.Pages p ON p.PageId = er.EntityId
		WHERE er.EntityTypeParameter = @EntityType AND p.PublicPageId = @PublicPageId AND er.EntityId <> @EntityId
	UPDATE dbo.EntityRevisions
	SET IsLatestRevision = ISNULL(@IsLatestRevision, IsLatestRevision),
		IsLatestCompletedRevision = ISNULL(@IsLatestCompletedRevision, IsLatestCompletedRevision),
		IsPublished = CASE WHEN @IsLatestCompletedRevision = 1 THEN 1 ELSE IsPublished END,
		WorkflowId = ISNULL(@WorkflowId, WorkflowId),
		IsDeleted = ISNULL(@IsDeleted, IsDeleted)
	WHERE EntityId = @EntityId AND EntityTypeParameter = @EntityType
	-- A discarded (latest) revision hands "latest" on to the live revision of the page, else to the
	-- newest one left.
	IF ISNULL(@IsDeleted, 0) = 1
		UPDATE dbo.EntityRevisions SET IsLatestRevision = 1
		WHERE EntityTypeParameter = @EntityType AND EntityId = (SELECT TOP 1 er.EntityId FROM dbo.EntityRevisions er
			INNER JOIN dbo.Pages p ON p.PageId = er.EntityId
			WHERE er.EntityTypeParameter = @EntityType AND p.PublicPageId = @PublicPageId AND er.IsDeleted = 0
			ORDER BY er.IsLatestCompletedRevision DESC, er.EntityId DESC)
END
go
CREATE PROCEDURE dbo.cms_sp_EntityRevisionSave
	@EntityId int = NULL,
	@EntityType nvarchar(255) = NULL,
	@IsLatestRevision bit = NULL,
	@IsLatestCompletedRevision bit = NULL,
	@WorkflowId uniqueidentifier = NULL
AS
BEGIN
	SET NOCOUNT ON
	IF NOT EXISTS (SELECT 1 FROM dbo.EntityRevisions WHERE EntityId = @EntityId AND EntityTypeParameter = @EntityType)
		INSERT INTO dbo.EntityRevisions (EntityId, EntityTypeParameter, IsDeleted, IsLatestRevision, IsLatestCompletedRevision, IsPublished)
		VALUES (@EntityId, @EntityType, 0, 1, 0, 0)
	UPDATE dbo.EntityRevisions
	SET IsLatestRevision = ISNULL(@IsLatestRevision, IsLatestRevision),
		IsLatestCompletedRevision = ISNULL(@IsLatestCompletedRevision, IsLatestCompletedRevision),
		IsPublished = CASE WHEN @IsLatestCompletedRevision = 1 THEN 1 ELSE IsPublished END,
		WorkflowId = ISNULL(@WorkflowId, WorkflowId)
	WHERE EntityId = @EntityId AND EntityTypeParameter = @EntityType
END
go
CREATE PROCEDURE dbo.cms_sp_PageWorkflowNotesSelectAll
	@Id int = NULL,
	@SiteId int = NULL,
	@SiteGroupId int = NULL,
	@ContentType nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SET @ContentType = ISNULL(@ContentType, 'Page')
	SELECT w.WorkflowId AS Id, w.Cycle, w.ApproveDateDeadline, w.ReviewDateDeadline, w.CreatedBy, w.DateCreated, w.LastUpdatedBy, w.DateLastUpdated
	FROM dbo.Workflows w
	WHERE w.WorkflowId IN (
		SELECT er.WorkflowId
		FROM dbo.EntityRevisions er
		INNER JOIN dbo.Pages p ON p.PageId = er.EntityId
		INNER JOIN dbo.Pages cur ON cur.PublicPageId = p.PublicPageId
		WHERE er.EntityTypeParameter = @ContentType AND cur.PageId = @Id AND er.WorkflowId IS NOT NULL)
	ORDER BY w.DateCreated DESC
END
go
CREATE PROCEDURE dbo.cms_sp_WorkflowAdd
	@Id uniqueidentifier = NULL,
	@Cycle int = NULL,
	@ApproveDateDeadline datetime = NULL,
	@ReviewDateDeadline datetime = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	IF @Id IS NULL OR @Id = '00000000-0000-0000-0000-000000000000'
		SET @Id = NEWID()
	IF EXISTS (SELECT 1 FROM dbo.Workflows WHERE WorkflowId = @Id)
		UPDATE dbo.Workflows
		SET Cycle = ISNULL(@Cycle, Cycle), ApproveDateDeadline = @ApproveDateDeadline, ReviewDateDeadline = @ReviewDateDeadline,
			LastUpdatedBy = @LastUpdatedBy, DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
		WHERE WorkflowId = @Id
	ELSE
		INSERT INTO dbo.Workflows (WorkflowId, Cycle, ApproveDateDeadline, ReviewDateDeadline, CreatedBy, DateCreated)
		VALUES (@Id, ISNULL(@Cycle, 0), @ApproveDateDeadline, @ReviewDateDeadline, ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SELECT @Id AS Id
END
go
CREATE PROCEDURE dbo.cms_sp_WorkflowSelectOne
	@WorkflowId uniqueidentifier = NULL,
	@Id uniqueidentifier = NULL
AS
BEGIN
	SET NOCOUNT ON
	SET @WorkflowId = ISNULL(@WorkflowId, @Id)
	SELECT w.WorkflowId, w.Cycle, w.ApproveDateDeadline, w.ReviewDateDeadline, w.CreatedBy, w.DateCreated, w.LastUpdatedBy, w.DateLastUpdated
	FROM dbo.Workflows w
	WHERE w.WorkflowId = @WorkflowId
	SELECT h.WorkflowHistoryId, h.WorkflowId, h.UserGroupId, h.UserId, h.WorkflowState, h.WorkflowData, h.WorkflowDataType, h.IsLatestState,
		h.Notes, h.CreatedBy, h.DateCreated, h.LastUpdatedBy, h.DateLastUpdated
	FROM dbo.WorkflowHistory h
	WHERE h.WorkflowId = @WorkflowId
	ORDER BY h.DateCreated, h.WorkflowHistoryId
END
go
CREATE PROCEDURE dbo.cms_sp_WorkflowHistoryAdd
	@Id int = NULL,
	@WorkflowId uniqueidentifier = NULL,
	@UserGroupId int = NULL,
	@UserId int = NULL,
	@WorkflowState int = NULL,
	@WorkflowData nvarchar(max) = NULL,
	@WorkflowDataType nvarchar(1000) = NULL,
	@IsLatestState bit = NULL,
	@Notes nvarchar(max) = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	IF ISNULL(@IsLatestState, 1) = 1
		UPDATE dbo.WorkflowHistory SET IsLatestState = 0 WHERE WorkflowId = @WorkflowId
	INSERT INTO dbo.WorkflowHistory (WorkflowId, UserGroupId, UserId, WorkflowState, WorkflowData, WorkflowDataType, IsLatestState, Notes, CreatedBy, DateCreated)
	VALUES (@WorkflowId, @UserGroupId, @UserId, ISNULL(@WorkflowState, 0), @WorkflowData, @WorkflowDataType, ISNULL(@IsLatestState, 1), @Notes,
		ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE()))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_AnnotationsSelectForEntity
	@EntityId int = NULL,
	@EntityType nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT a.AnnotationId, a.EntityId, a.EntityTypeParameter, a.AnnotationText, a.X, a.Y, a.Z, a.IsMinimized,
		a.CreatedBy, a.DateCreated, a.LastUpdatedBy, a.DateLastUpdated, u.LoginName AS UserCreatedBy
	FROM dbo.EntityAnnotations a
	LEFT JOIN dbo.Users u ON u.UserId = a.CreatedBy
	WHERE a.EntityId = @EntityId AND a.EntityTypeParameter = @EntityType
	ORDER BY a.AnnotationId
	SELECT c.AnnotationCommentId, c.AnnotationId, c.CommentText, c.OrderIndex,
		c.CreatedBy, c.DateCreated, c.LastUpdatedBy, c.DateLastUpdated, u.LoginName AS UserCreatedBy
	FROM dbo.EntityAnnotationComments c
	INNER JOIN dbo.EntityAnnotations a ON a.AnnotationId = c.AnnotationId
	LEFT JOIN dbo.Users u ON u.UserId = c.CreatedBy
	WHERE a.EntityId = @EntityId AND a.EntityTypeParameter = @EntityType
	ORDER BY c.AnnotationId, c.OrderIndex, c.AnnotationCommentId
	SELECT a.AnnotationId, g.UserGroupId, g.SiteId, g.SiteGroupId, g.GroupName, g.IsEnabled, g.IsSystem,
		g.CreatedBy, g.DateCreated, g.LastUpdatedBy, g.DateLastUpdated
	FROM dbo.EntityAnnotations a
	INNER JOIN dbo.UsersInGroups uig ON uig.UserId = a.CreatedBy
	INNER JOIN dbo.UserGroups g ON g.UserGroupId = uig.UserGroupId
	WHERE a.EntityId = @EntityId AND a.EntityTypeParameter = @EntityType
	ORDER BY a.AnnotationId, g.GroupName
END
go
CREATE PROCEDURE dbo.cms_sp_EntityAnnotationSaveMany
	@EntityId int = NULL,
	@EntityTypeParameter nvarchar(255) = NULL,
	@ContentXml xml = NULL,
	@AnnotationsForDelete nvarchar(max) = NULL,
	@CommentsForDelete nvarchar(max) = NULL,
	@CreatedBy int = NULL,
	@DateCreated datetime = NULL,
	@LastUpdatedBy int = NULL,
	@DateLastUpdated datetime = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @List nvarchar(max), @i int, @n int, @AId int, @NewAId int
	DECLARE @Annotations TABLE (RowNo int IDENTITY(1,1) PRIMARY KEY, Id int, AnnotationText nvarchar(max), X int, Y int, Z int, IsMinimized bit, Comments xml)
	DECLARE @Comments TABLE (Id int, CommentText nvarchar(max), OrderIndex int)
	IF @CommentsForDelete IS NOT NULL
	BEGIN
		SET @List = ',' + REPLACE(@CommentsForDelete, ' ', '') + ','
		DELETE FROM dbo.EntityAnnotationComments WHERE @List LIKE '%,' + CAST(AnnotationCommentId AS nvarchar(20)) + ',%'
	END
	IF @AnnotationsForDelete IS NOT NULL
	BEGIN
		SET @List = ',' + REPLACE(@AnnotationsForDelete, ' ', '') + ','
		DELETE FROM dbo.EntityAnnotationComments WHERE @List LIKE '%,' + CAST(AnnotationId AS nvarchar(20)) + ',%'
		DELETE FROM dbo.EntityAnnotations WHERE @List LIKE '%,' + CAST(AnnotationId AS nvarchar(20)) + ',%'
	END
	IF @ContentXml IS NULL RETURN
	INSERT INTO @Annotations (Id, AnnotationText, X, Y, Z, IsMinimized, Comments)
	SELECT n.value('(Id)[1]', 'int'), n.value('(AnnotationText)[1]', 'nvarchar(max)'), n.value('(X)[1]', 'int'), n.value('(Y)[1]', 'int'),
		n.value('(Z)[1]', 'int'), n.value('(IsMinimized)[1]', 'bit'), n.query('Comments')
	FROM @ContentXml.nodes('/Annotations/Annotation') AS t(n)
	SELECT @i = 1, @n = COUNT(*) FROM @Annotations
	WHILE @i <= @n
	BEGIN
		SELECT @AId = Id FROM @Annotations WHERE RowNo = @i
		IF EXISTS (SELECT 1 FROM dbo.EntityAnnotations WHERE AnnotationId = @AId)
		BEGIN
			UPDATE ea SET AnnotationText = a.AnnotationText, X = a.X, Y = a.Y, Z = a.Z, IsMinimized = a.IsMinimized,
				LastUpdatedBy = ISNULL(@LastUpdatedBy, @CreatedBy), DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
			FROM dbo.EntityAnnotations ea INNER JOIN @Annotations a ON a.RowNo = @i
			WHERE ea.AnnotationId = @AId
			SET @NewAId = @AId
		END
		ELSE
		BEGIN
			INSERT INTO dbo.EntityAnnotations (EntityId, EntityTypeParameter, AnnotationText, X, Y, Z, IsMinimized, CreatedBy, DateCreated)
			SELECT @EntityId, @EntityTypeParameter, a.AnnotationText, ISNULL(a.X, 0), ISNULL(a.Y, 0), ISNULL(a.Z, 0), ISNULL(a.IsMinimized, 0),
				ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE())
			FROM @Annotations a WHERE a.RowNo = @i
			SET @NewAId = SCOPE_IDENTITY()
		END
		DELETE FROM @Comments
		INSERT INTO @Comments (Id, CommentText, OrderIndex)
		SELECT c.value('(Id)[1]', 'int'), c.value('(CommentText)[1]', 'nvarchar(max)'), c.value('(OrderIndex)[1]', 'int')
		FROM @Annotations a CROSS APPLY a.Comments.nodes('/Comments/Comment') AS t(c)
		WHERE a.RowNo = @i
		UPDATE ec SET CommentText = c.CommentText, OrderIndex = ISNULL(c.OrderIndex, ec.OrderIndex),
			LastUpdatedBy = ISNULL(@LastUpdatedBy, @CreatedBy), DateLastUpdated = ISNULL(@DateLastUpdated, GETDATE())
		FROM dbo.EntityAnnotationComments ec INNER JOIN @Comments c ON c.Id = ec.AnnotationCommentId
		INSERT INTO dbo.EntityAnnotationComments (AnnotationId, CommentText, OrderIndex, CreatedBy, DateCreated)
		SELECT @NewAId, c.CommentText, ISNULL(c.OrderIndex, 0), ISNULL(@CreatedBy, 0), ISNULL(@DateCreated, GETDATE())
		FROM @Comments c
		WHERE NOT EXISTS (SELECT 1 FROM dbo.EntityAnnotationComments ec WHERE ec.AnnotationCommentId = c.Id)
		SET @i = @i + 1
	END
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaFieldSelectAll
AS
BEGIN
	SET NOCOUNT ON
	SELECT f.EntityMetaFieldId, NULL AS EntityMetaFieldLinkId, f.MetaFieldName, f.MetaFieldDescription, f.MetaFieldType, f.IsSystem
	FROM dbo.EntityMetaFields f
	ORDER BY f.MetaFieldName
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaFieldSelectOne
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT f.EntityMetaFieldId, NULL AS EntityMetaFieldLinkId, f.MetaFieldName, f.MetaFieldDescription, f.MetaFieldType, f.IsSystem
	FROM dbo.EntityMetaFields f
	WHERE f.EntityMetaFieldId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaFieldAdd
	@Id int = NULL,
	@MetaFieldName nvarchar(255) = NULL,
	@MetaFieldDescription nvarchar(1000) = NULL,
	@MetaFieldType nvarchar(1000) = NULL,
	@IsSystem bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	INSERT INTO dbo.EntityMetaFields (MetaFieldName, MetaFieldDescription, MetaFieldType, IsSystem)
	VALUES (@MetaFieldName, @MetaFieldDescription, @MetaFieldType, ISNULL(@IsSystem, 0))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaFieldSave
	@Id int = NULL,
	@MetaFieldName nvarchar(255) = NULL,
	@MetaFieldDescription nvarchar(1000) = NULL,
	@MetaFieldType nvarchar(1000) = NULL,
	@IsSystem bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	UPDATE dbo.EntityMetaFields
	SET MetaFieldName = ISNULL(@MetaFieldName, MetaFieldName),
		MetaFieldDescription = @MetaFieldDescription,
		MetaFieldType = ISNULL(@MetaFieldType, MetaFieldType),
		IsSystem = ISNULL(@IsSystem, IsSystem)
	WHERE EntityMetaFieldId = @Id
	RETURN @Id
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaFieldGetByName
	@MetaFieldName nvarchar(255) = NULL,
	@MetaFieldType nvarchar(1000) = NULL,
	@EntityType nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP 1 f.EntityMetaFieldId, l.EntityMetaFieldLinkId, f.MetaFieldName, f.MetaFieldDescription, f.MetaFieldType, f.IsSystem
	FROM dbo.EntityMetaFields f
	LEFT JOIN dbo.EntityMetaFieldLinks l ON l.EntityMetaFieldId = f.EntityMetaFieldId AND l.EntityTypeParameter = @EntityType
	WHERE f.MetaFieldName = @MetaFieldName
		AND (@MetaFieldType IS NULL OR f.MetaFieldType = @MetaFieldType)
		AND (@EntityType IS NULL OR l.EntityMetaFieldLinkId IS NOT NULL)
	ORDER BY f.EntityMetaFieldId
END
go
CREATE PROCEDURE dbo.cms_sp_CreateEntityProperty
	@MetaFieldName nvarchar(255) = NULL,
	@MetaFieldType nvarchar(1000) = NULL,
	@EntityTypeParameter nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @FieldId int, @LinkId int
	SELECT TOP 1 @FieldId = EntityMetaFieldId FROM dbo.EntityMetaFields
	WHERE MetaFieldName = @MetaFieldName AND MetaFieldType = @MetaFieldType
	ORDER BY EntityMetaFieldId
	IF @FieldId IS NULL
	BEGIN
		INSERT INTO dbo.EntityMetaFields (MetaFieldName, MetaFieldType, IsSystem) VALUES (@MetaFieldName, @MetaFieldType, 1)
		SET @FieldId = SCOPE_IDENTITY()
	END
	SELECT TOP 1 @LinkId = EntityMetaFieldLinkId FROM dbo.EntityMetaFieldLinks
	WHERE EntityMetaFieldId = @FieldId AND EntityTypeParameter = @EntityTypeParameter
	IF @LinkId IS NULL
	BEGIN
		INSERT INTO dbo.EntityMetaFieldLinks (EntityMetaFieldId, EntityTypeParameter, DisplayLabel, MetaFieldOrder)
		VALUES (@FieldId, @EntityTypeParameter, @MetaFieldName,
			(SELECT ISNULL(MAX(x.MetaFieldOrder), 0) + 1 FROM dbo.EntityMetaFieldLinks x WHERE x.EntityTypeParameter = @EntityTypeParameter))
		SET @LinkId = SCOPE_IDENTITY()
	END
	SELECT f.EntityMetaFieldId, @LinkId AS EntityMetaFieldLinkId, f.MetaFieldName, f.MetaFieldDescription, f.MetaFieldType, f.IsSystem
	FROM dbo.EntityMetaFields f
	WHERE f.EntityMetaFieldId = @FieldId
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaFieldLinkSelectOne
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT l.EntityMetaFieldLinkId AS Id, l.EntityMetaFieldId, l.EntityTypeParameter, l.DisplayLabel, l.IsAllowMultipleValues, l.MetaFieldValues,
		l.DefaultValue, l.EditorName, l.IsRequired, l.MetaFieldOrder,
		f.EntityMetaFieldId AS EntityMetaField_EntityMetaFieldId, f.MetaFieldName AS EntityMetaField_MetaFieldName,
		f.MetaFieldType AS EntityMetaField_MetaFieldType, f.MetaFieldDescription AS EntityMetaField_MetaFieldDescription,
		f.IsSystem AS EntityMetaField_IsSystem
	FROM dbo.EntityMetaFieldLinks l
	INNER JOIN dbo.EntityMetaFields f ON f.EntityMetaFieldId = l.EntityMetaFieldId
	WHERE l.EntityMetaFieldLinkId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaFieldLinkSelectForType
	@EntityType nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT l.EntityMetaFieldLinkId AS Id, l.EntityMetaFieldId, l.EntityTypeParameter, l.DisplayLabel, l.IsAllowMultipleValues, l.MetaFieldValues,
		l.DefaultValue, l.EditorName, l.IsRequired, l.MetaFieldOrder,
		f.EntityMetaFieldId AS EntityMetaField_EntityMetaFieldId, f.MetaFieldName AS EntityMetaField_MetaFieldName,
		f.MetaFieldType AS EntityMetaField_MetaFieldType, f.MetaFieldDescription AS EntityMetaField_MetaFieldDescription,
		f.IsSystem AS EntityMetaField_IsSystem
	FROM dbo.EntityMetaFieldLinks l
	INNER JOIN dbo.EntityMetaFields f ON f.EntityMetaFieldId = l.EntityMetaFieldId
	WHERE l.EntityTypeParameter = @EntityType
	ORDER BY l.MetaFieldOrder, l.EntityMetaFieldLinkId
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaFieldLinkAdd
	@Id int = NULL,
	@EntityMetaFieldId int = NULL,
	@EntityTypeParameter nvarchar(255) = NULL,
	@DisplayLabel nvarchar(255) = NULL,
	@IsAllowMultipleValues bit = NULL,
	@MetaFieldValues nvarchar(max) = NULL,
	@DefaultValue nvarchar(max) = NULL,
	@EditorName nvarchar(255) = NULL,
	@IsRequired bit = NULL,
	@MetaFieldOrder int = NULL,
	@IsFirst bit = NULL,
	@IsLast bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	IF @MetaFieldOrder IS NULL OR @MetaFieldOrder = 0
		SELECT @MetaFieldOrder = ISNULL(MAX(MetaFieldOrder), 0) + 1 FROM dbo.EntityMetaFieldLinks WHERE EntityTypeParameter = @EntityTypeParameter
	INSERT INTO dbo.EntityMetaFieldLinks (EntityMetaFieldId, EntityTypeParameter, DisplayLabel, IsAllowMultipleValues, MetaFieldValues,
		DefaultValue, EditorName, IsRequired, MetaFieldOrder)
	VALUES (@EntityMetaFieldId, @EntityTypeParameter, @DisplayLabel, ISNULL(@IsAllowMultipleValues, 0), @MetaFieldValues,
		@DefaultValue, @EditorName, ISNULL(@IsRequired, 0), @MetaFieldOrder)
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaFieldLinkSave
	@Id int = NULL,
	@EntityMetaFieldId int = NULL,
	@EntityTypeParameter nvarchar(255) = NULL,
	@DisplayLabel nvarchar(255) = NULL,
	@IsAllowMultipleValues bit = NULL,
	@MetaFieldValues nvarchar(max) = NULL,
	@DefaultValue nvarchar(max) = NULL,
	@EditorName nvarchar(255) = NULL,
	@IsRequired bit = NULL,
	@MetaFieldOrder int = NULL,
	@IsFirst bit = NULL,
	@IsLast bit = NULL
AS
BEGIN
	SET NOCOUNT ON
	UPDATE dbo.EntityMetaFieldLinks
	SET EntityMetaFieldId = ISNULL(@EntityMetaFieldId, EntityMetaFieldId),
		EntityTypeParameter = ISNULL(@EntityTypeParameter, EntityTypeParameter),
		DisplayLabel = @DisplayLabel,
		IsAllowMultipleValues = ISNULL(@IsAllowMultipleValues, IsAllowMultipleValues),
		MetaFieldValues = @MetaFieldValues,
		DefaultValue = @DefaultValue,
		EditorName = @EditorName,
		IsRequired = ISNULL(@IsRequired, IsRequired),
		MetaFieldOrder = ISNULL(@MetaFieldOrder, MetaFieldOrder)
	WHERE EntityMetaFieldLinkId = @Id
	RETURN @Id
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaFieldLinkDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DELETE FROM dbo.EntityMetas WHERE EntityMetaFieldLinkId = @Id
	DELETE FROM dbo.EntityMetaFieldLinks WHERE EntityMetaFieldLinkId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaAdd
	@Id int = NULL,
	@EntityMetaFieldLinkId int = NULL,
	@EntityId int = NULL,
	@EntityMetaValue nvarchar(max) = NULL,
	@MetaFieldType nvarchar(1000) = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @NewId int
	INSERT INTO dbo.EntityMetas (EntityMetaFieldLinkId, EntityId, EntityMetaValue)
	VALUES (@EntityMetaFieldLinkId, @EntityId, ISNULL(@EntityMetaValue, ''))
	SET @NewId = SCOPE_IDENTITY()
	RETURN @NewId
END
go
CREATE PROCEDURE dbo.cms_sp_EntityMetaSave
	@Id int = NULL,
	@EntityMetaFieldLinkId int = NULL,
	@EntityId int = NULL,
	@EntityMetaValue nvarchar(max) = NULL,
	@MetaFieldType nvarchar(1000) = NULL
AS
BEGIN
	SET NOCOUNT ON
	UPDATE dbo.EntityMetas
	SET EntityMetaFieldLinkId = ISNULL(@EntityMetaFieldLinkId, EntityMetaFieldLinkId),
		EntityId = ISNULL(@EntityId, EntityId),
		EntityMetaValue = ISNULL(@EntityMetaValue, '')
	WHERE EntityMetaId = @Id
	RETURN @Id
END
go
CREATE PROCEDURE dbo.cms_sp_ContentTypeDelete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @TypeParameter nvarchar(255)
	SET @TypeParameter = 'Content' + CAST(@Id AS nvarchar(20))
	DELETE FROM dbo.EntityMetas
	WHERE EntityMetaFieldLinkId IN (SELECT EntityMetaFieldLinkId FROM dbo.EntityMetaFieldLinks WHERE EntityTypeParameter = @TypeParameter)
	DELETE FROM dbo.EntityMetaFieldLinks WHERE EntityTypeParameter = @TypeParameter
	DELETE FROM dbo.EntityRevisions WHERE EntityTypeParameter = @TypeParameter
	DELETE FROM dbo.Contents WHERE ContentTypeId = @Id
	DELETE FROM dbo.ContentType WHERE ContentTypeId = @Id
END
go
CREATE PROCEDURE dbo.cms_sp_ContentSelectAll
	@SiteGroupId int = NULL,
	@SiteId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT c.ContentId AS Id, c.ContentTypeId, c.SiteId, c.SiteGroupId, c.SystemLanguageId, c.CreatedBy, c.DateCreated, c.LastUpdatedBy, c.DateLastUpdated,
		ISNULL(er.IsDeleted, 0) AS IsDeleted, er.IsLatestRevision, er.IsLatestCompletedRevision, er.IsPublished, er.PublishStartDate, er.PublishEndDate, er.WorkflowId
	FROM dbo.Contents c
	LEFT JOIN dbo.EntityRevisions er ON er.EntityId = c.ContentId AND er.EntityTypeParameter = 'Content' + CAST(c.ContentTypeId AS nvarchar(20))
	WHERE ISNULL(er.IsDeleted, 0) = 0
		AND (@SiteGroupId IS NULL OR c.SiteGroupId IS NULL OR c.SiteGroupId = @SiteGroupId)
		AND (@SiteId IS NULL OR c.SiteId IS NULL OR c.SiteId = @SiteId)
	ORDER BY c.ContentId
END
go
CREATE PROCEDURE dbo.cms_sp_Content_Select_For_ContentType
	@SiteGroupId int = NULL,
	@SiteId int = NULL,
	@Id int = NULL,
	@CurrentView int = NULL,
	@TotalOnTheView int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @First int, @Last int
	SET @First = ISNULL(@CurrentView, 0) * ISNULL(@TotalOnTheView, 0) + 1
	SET @Last = CASE WHEN ISNULL(@TotalOnTheView, 0) > 0 THEN @First + @TotalOnTheView - 1 ELSE 2147483647 END
	SELECT x.Id, x.ContentTypeId, x.SiteId, x.SiteGroupId, x.SystemLanguageId, x.CreatedBy, x.DateCreated, x.LastUpdatedBy, x.DateLastUpdated,
		x.IsDeleted, x.IsLatestRevision, x.IsLatestCompletedRevision, x.IsPublished, x.PublishStartDate, x.PublishEndDate, x.WorkflowId
	FROM (
		SELECT c.ContentId AS Id, c.ContentTypeId, c.SiteId, c.SiteGroupId, c.SystemLanguageId, c.CreatedBy, c.DateCreated, c.LastUpdatedBy, c.DateLastUpdated,
			ISNULL(er.IsDeleted, 0) AS IsDeleted, er.IsLatestRevision, er.IsLatestCompletedRevision, er.IsPublished, er.PublishStartDate, er.PublishEndDate, er.WorkflowId,
			ROW_NUMBER() OVER (ORDER BY c.ContentId DESC) AS RowNo
		FROM dbo.Contents c
		LEFT JOIN dbo.EntityRevisions er ON er.EntityId = c.ContentId AND er.EntityTypeParameter = 'Content' + CAST(c.ContentTypeId AS nvarchar(20))
		WHERE c.ContentTypeId = @Id AND ISNULL(er.IsDeleted, 0) = 0
			AND (@SiteGroupId IS NULL OR c.SiteGroupId IS NULL OR c.SiteGroupId = @SiteGroupId)
			AND (@SiteId IS NULL OR c.SiteId IS NULL OR c.SiteId = @SiteId)
	) x
	WHERE x.RowNo BETWEEN @First AND @Last
	ORDER BY x.RowNo
END
go
CREATE PROCEDURE dbo.cms_sp_Content_Delete
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @TypeParameter nvarchar(255)
	SELECT @TypeParameter = 'Content' + CAST(ContentTypeId AS nvarchar(20)) FROM dbo.Contents WHERE ContentId = @Id
	IF EXISTS (SELECT 1 FROM dbo.EntityRevisions WHERE EntityId = @Id AND EntityTypeParameter = @TypeParameter)
		UPDATE dbo.EntityRevisions SET IsDeleted = 1 WHERE EntityId = @Id AND EntityTypeParameter = @TypeParameter
	ELSE
		INSERT INTO dbo.EntityRevisions (EntityId, EntityTypeParameter, IsDeleted, IsLatestRevision, IsLatestCompletedRevision, IsPublished)
		VALUES (@Id, @TypeParameter, 1, 1, 1, 0)
END
go
