-- Tables as they stand before the dated migrations run: Users still has UserName, and
-- Pages.PageKey, Media.ParentMediaId, PageControls.AdminCaption and
-- MediaContents.BlockFromSearchEngines are added by later migrations.
CREATE TABLE dbo.SiteGroups (
	SiteGroupId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	SiteGroupName nvarchar(255) NOT NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.Sites (
	SiteId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	SiteGroupId int NOT NULL,
	SiteName nvarchar(255) NOT NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.Domains (
	DomainId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	SiteId int NOT NULL,
	Hostname nvarchar(255) NOT NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.SiteAdminMaps (
	SiteAdminMapId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	ParentNodeId int NULL,
	NodeTitle nvarchar(255) NOT NULL,
	NodeUrl nvarchar(1000) NOT NULL,
	NodeOrder int NOT NULL DEFAULT 0,
	IsVisible bit NOT NULL DEFAULT 1,
	IsSpecial bit NOT NULL DEFAULT 0,
	IsCustom bit NOT NULL DEFAULT 0
)
go
CREATE TABLE dbo.SystemLanguage (
	SystemLanguageId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	SystemLanguageName nvarchar(255) NOT NULL,
	CultureName nvarchar(50) NOT NULL
)
go
CREATE TABLE dbo.Users (
	UserId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	SiteId int NULL,
	SiteGroupId int NULL,
	LoginName nvarchar(255) NOT NULL,
	UserEmail nvarchar(255) NOT NULL,
	UserName nvarchar(255) NOT NULL,
	PasswordHash nvarchar(1000) NOT NULL,
	PasswordSalt nvarchar(255) NULL,
	IsInitial bit NOT NULL DEFAULT 0,
	IsEnabled bit NOT NULL DEFAULT 1,
	IsSystem bit NOT NULL DEFAULT 0,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.UserGroups (
	UserGroupId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	SiteId int NULL,
	SiteGroupId int NULL,
	GroupName nvarchar(255) NOT NULL,
	IsEnabled bit NOT NULL DEFAULT 1,
	IsSystem bit NOT NULL DEFAULT 0,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.UsersInGroups (
	UserId int NOT NULL,
	UserGroupId int NOT NULL,
	PRIMARY KEY (UserId, UserGroupId)
)
go
CREATE TABLE dbo.MimeTypes (
	MimeTypeId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	MimeTypeName nvarchar(255) NOT NULL,
	ContentType nvarchar(255) NOT NULL,
	IsImage bit NOT NULL DEFAULT 0
)
go
CREATE TABLE dbo.Templates (
	TemplateId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	SiteId int NULL,
	SiteGroupId int NULL,
	TemplateName nvarchar(255) NOT NULL,
	TemplateUrl nvarchar(1000) NOT NULL,
	TemplateTypeKey int NOT NULL DEFAULT 0,
	IsDefault bit NOT NULL DEFAULT 0,
	DefaultRegionId int NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.TemplateRegions (
	TemplateRegionId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	TemplateId int NOT NULL,
	TemplateRegionName nvarchar(255) NOT NULL
)
go
CREATE TABLE dbo.Pages (
	PageId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	PublicPageId int NOT NULL DEFAULT 0,
	ParentPageId int NULL,
	SiteId int NULL,
	SiteGroupId int NULL,
	SystemLanguageId int NULL,
	TemplateId int NOT NULL,
	PageName nvarchar(255) NOT NULL,
	PageUrl nvarchar(1000) NOT NULL DEFAULT '',
	PageTypeKey int NOT NULL DEFAULT 0,
	PageBehaviourTypeKey int NOT NULL DEFAULT 0,
	PageLevel smallint NOT NULL DEFAULT 0,
	PageOrder int NOT NULL DEFAULT 0,
	IsVisible bit NOT NULL DEFAULT 1,
	UseFileCache bit NOT NULL DEFAULT 0,
	PageTitle nvarchar(1000) NULL,
	PageDescription nvarchar(max) NULL,
	PageKeywords nvarchar(max) NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.EntityRevisions (
	EntityRevisionId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	EntityId int NOT NULL,
	EntityTypeParameter nvarchar(255) NOT NULL,
	IsDeleted bit NOT NULL DEFAULT 0,
	IsLatestRevision bit NOT NULL DEFAULT 1,
	IsLatestCompletedRevision bit NOT NULL DEFAULT 1,
	IsPublished bit NOT NULL DEFAULT 1,
	PublishStartDate datetime NULL,
	PublishEndDate datetime NULL,
	WorkflowId uniqueidentifier NULL
)
go
CREATE TABLE dbo.PageControls (
	PageControlId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	PageId int NOT NULL,
	TemplateRegionId int NOT NULL,
	SiteId int NULL,
	SiteGroupId int NULL,
	SystemLanguageId int NULL,
	ModuleId int NULL,
	PageControlTypeKey int NOT NULL DEFAULT 0,
	PageControlViewValue nvarchar(max) NULL,
	PageControlModelValue nvarchar(max) NULL,
	PageControlContentId int NULL,
	PageControlContent nvarchar(max) NULL,
	PageControlOrder int NOT NULL DEFAULT 0,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.Modules (
	ModuleId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	SiteId int NULL,
	SiteGroupId int NULL,
	ModuleName nvarchar(255) NOT NULL,
	ModuleDescription nvarchar(max) NULL,
	ModuleViewParameters nvarchar(max) NULL,
	PackageId nvarchar(255) NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.Workflows (
	WorkflowId uniqueidentifier NOT NULL PRIMARY KEY,
	Cycle int NOT NULL DEFAULT 0,
	ApproveDateDeadline datetime NULL,
	ReviewDateDeadline datetime NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.WorkflowHistory (
	WorkflowHistoryId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	WorkflowId uniqueidentifier NOT NULL,
	UserGroupId int NULL,
	UserId int NULL,
	WorkflowState int NOT NULL DEFAULT 0,
	WorkflowData nvarchar(max) NULL,
	WorkflowDataType nvarchar(1000) NULL,
	IsLatestState bit NOT NULL DEFAULT 1,
	Notes nvarchar(max) NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.EntityAnnotations (
	AnnotationId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	EntityId int NOT NULL,
	EntityTypeParameter nvarchar(255) NOT NULL,
	AnnotationText nvarchar(max) NULL,
	X int NOT NULL DEFAULT 0,
	Y int NOT NULL DEFAULT 0,
	Z int NOT NULL DEFAULT 0,
	IsMinimized bit NOT NULL DEFAULT 0,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.EntityAnnotationComments (
	AnnotationCommentId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	AnnotationId int NOT NULL,
	CommentText nvarchar(max) NULL,
	OrderIndex int NOT NULL DEFAULT 0,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.EntityMetaFields (
	EntityMetaFieldId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	MetaFieldName nvarchar(255) NOT NULL,
	MetaFieldDescription nvarchar(1000) NULL,
	MetaFieldType nvarchar(1000) NOT NULL,
	IsSystem bit NOT NULL DEFAULT 0
)
go
CREATE TABLE dbo.EntityMetaFieldLinks (
	EntityMetaFieldLinkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	EntityMetaFieldId int NOT NULL,
	EntityTypeParameter nvarchar(255) NOT NULL,
	DisplayLabel nvarchar(255) NULL,
	IsAllowMultipleValues bit NOT NULL DEFAULT 0,
	MetaFieldValues nvarchar(max) NULL,
	DefaultValue nvarchar(max) NULL,
	EditorName nvarchar(255) NULL,
	IsRequired bit NOT NULL DEFAULT 0,
	MetaFieldOrder int NOT NULL DEFAULT 0
)
go
CREATE TABLE dbo.EntityMetas (
	EntityMetaId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	EntityMetaFieldLinkId int NOT NULL,
	EntityId int NOT NULL,
	EntityMetaValue nvarchar(max) NOT NULL DEFAULT ''
)
go
CREATE TABLE dbo.ContentType (
	ContentTypeId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	SiteId int NULL,
	SiteGroupId int NULL,
	ContentTypeName nvarchar(255) NOT NULL,
	IsSystemType bit NOT NULL DEFAULT 0,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.Contents (
	ContentId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	ContentTypeId int NOT NULL,
	PublicContentId int NULL,
	SiteId int NULL,
	SiteGroupId int NULL,
	SystemLanguageId int NULL,
	IsDeleted bit NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.Media (
	MediaId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	SiteId int NULL,
	SiteGroupId int NULL,
	FolderName nvarchar(255) NOT NULL,
	Description nvarchar(max) NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.MediaFiles (
	MediaFileId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	SiteId int NULL,
	SiteGroupId int NULL,
	MimeTypeId int NULL,
	OriginalFileName nvarchar(1000) NOT NULL,
	LinkedFileName nvarchar(1000) NOT NULL,
	FileSize bigint NOT NULL DEFAULT 0,
	Height int NULL,
	Width int NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.MediaContents (
	MediaContentId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	MediaId int NOT NULL,
	SiteId int NULL,
	SiteGroupId int NULL,
	MediaContentName nvarchar(1000) NOT NULL,
	MetaCode nvarchar(255) NOT NULL DEFAULT '',
	Description nvarchar(max) NULL,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
CREATE TABLE dbo.MediaContentFileLinks (
	MediaContentFileLinkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	MediaContentId int NOT NULL,
	MediaFileId int NOT NULL,
	IsPrimary bit NOT NULL DEFAULT 0
)
go
CREATE TABLE dbo.MediaContentTags (
	MediaContentTagId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	TagName nvarchar(255) NOT NULL
)
go
CREATE TABLE dbo.MediaContentTagLinks (
	MediaContentId int NOT NULL,
	MediaContentTagId int NOT NULL,
	PRIMARY KEY (MediaContentId, MediaContentTagId)
)
go
CREATE TABLE dbo.Dashboards (
	DashboardId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	DashboardName nvarchar(255) NOT NULL,
	Description nvarchar(max) NULL,
	LoadUrl nvarchar(1000) NULL,
	AdminUrl nvarchar(1000) NULL,
	Width int NOT NULL DEFAULT 1,
	CreatedBy int NOT NULL DEFAULT 0,
	DateCreated datetime NOT NULL DEFAULT GETDATE(),
	LastUpdatedBy int NULL,
	DateLastUpdated datetime NULL
)
go
