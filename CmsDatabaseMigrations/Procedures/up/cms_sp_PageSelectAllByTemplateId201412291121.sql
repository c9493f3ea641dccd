IF OBJECT_ID(N'dbo.cms_sp_PageSelectAllByTemplateId', N'P') IS NOT NULL DROP PROCEDURE dbo.cms_sp_PageSelectAllByTemplateId
go
CREATE PROCEDURE dbo.cms_sp_PageSelectAllByTemplateId
	@TemplateId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT p.PageId, p.SiteId, p.SiteGroupId, p.SystemLanguageId, p.PublicPageId, p.PageName, p.PageUrl, p.PageTypeKey, p.PageBehaviourTypeKey,
		p.UseFileCache, p.CreatedBy, p.DateCreated, p.LastUpdatedBy, p.DateLastUpdated, p.PageKey, p.TemplateId
	FROM dbo.Pages p
	INNER JOIN dbo.EntityRevisions er ON er.EntityId = p.PageId AND er.EntityTypeParameter = N'Page'
	WHERE p.TemplateId = @TemplateId AND er.IsDeleted = 0 AND er.IsLatestRevision = 1
	ORDER BY p.PageName
END
go
