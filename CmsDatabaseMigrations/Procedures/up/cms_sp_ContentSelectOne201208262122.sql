IF OBJECT_ID(N'dbo.cms_sp_ContentSelectOne', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_ContentSelectOne
go
CREATE PROCEDURE dbo.cms_sp_ContentSelectOne
	@Id int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT c.ContentId AS Id, c.ContentTypeId, c.SiteId, c.SiteGroupId, c.SystemLanguageId, c.CreatedBy, c.DateCreated, c.LastUpdatedBy, c.DateLastUpdated,
		ISNULL(er.IsDeleted, 0) AS IsDeleted, er.IsLatestRevision, er.IsLatestCompletedRevision, er.IsPublished, er.PublishStartDate, er.PublishEndDate, er.WorkflowId
	FROM dbo.Contents c
	LEFT JOIN dbo.EntityRevisions er ON er.EntityId = c.ContentId AND er.EntityTypeParameter = N'Content' + CAST(c.ContentTypeId AS nvarchar(20))
	WHERE c.ContentId = @Id
END
go
