/*
 * Copies a whole site, either between databases or within one. Export gathers the site, its group
 * and related rows into a CmsSiteEntities graph, and import inserts fresh copies of that graph.
 * Export turns the graph into a string with StoreMe and GZip-compresses its UTF-8 bytes. Import
 * reverses that and passes the graph to ImportEntities, while Clone skips compression and imports
 * a string round-trip copy. Import runs in one business-service transaction and fills the
 * ImportMap fields, which translate exported ids to newly assigned ids. Those maps and _site are
 * shared between import steps, so the steps must run in the order ImportEntities calls them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Common.Utilities;

namespace Lannorex.ContentManagementFramework.BizFacade.Managers
{
    /// <summary>
    /// Менеджер для сериализации/десериализации всеx сущностей сайта.
    /// </summary>
    [ComVisible(false)]
    public class CmsSiteImportExportManager
    {
        #region Fields

        /// <summary>
        /// Each service is created directly in the constructor, one per entity kind the manager
        /// reads or writes. The same instances serve both the export queries and the import
        /// inserts.
        /// </summary>
        private readonly CmsSiteService _siteService;
        private readonly BusinessServiceFacade<CmsSiteGroup, int> _siteGroupService;
        private readonly CmsContentTypeService _contentTypeService;
        private readonly CmsContentService _contentService;
        private readonly CmsTemplateService _templateService;
        private readonly BusinessServiceFacade<CmsTemplateRegion, int> _templateRegionService;
        private readonly CmsMediaService _mediaService;
        private readonly CmsMediaContentService _mediaContentService;
        private readonly CmsMediaFileService _mediaFileService;
        private readonly CmsModuleService _moduleService;
        private readonly CmsPageService _pageService;
        private readonly CmsPageControlService _pageControlService;
        private readonly CmsMimeTypeService _mimeTypeService;
        private readonly CmsEntityMetaFieldService _metaFieldService;
        private readonly CmsEntityMetaFieldLinkService _metaFieldLinkService;
        private readonly BusinessServiceFacade<CmsEntityMeta, int> _metaService;
        private readonly BusinessServiceFacade<CmsMediaContentFileLink, int> _mediaContentFileLinkService;

        /// <summary>
        /// Each map records exported Id to new Id for one entity kind. A map is recreated by the
        /// import step that fills it, in some steps only when there is data to import. Later steps
        /// then read it, so a map is only meaningful after its step has run.
        /// </summary>
        private ImportMap<CmsMimeType> _mimeTypeMap;
        private ImportMap<CmsTemplateRegion> _templateRegionsMap;
        private ImportMap<CmsTemplate> _templatesMap;
        private ImportMap<CmsContentType> _contentTypesMap;
        private ImportMap<CmsMedia> _mediaMap;
        private ImportMap<CmsMediaContent> _mediaContentsMap;
        private ImportMap<CmsMediaFile> _mediaFilesMap;
        private ImportMap<CmsModule> _modulesMap;
        private ImportMap<CmsPage> _pagesMap;
        private ImportMap<CmsContent> _contentsMap;
        private ImportMap<CmsPageControl> _pageControlsMap;

        /// <summary>
        /// The site created by ImportCmsSite. The template, content-type and meta imports use its
        /// Id or SiteGroupId in place of the exported site's values.
        /// </summary>
        private CmsSite _site;
        #endregion

        /// <summary>
        /// Resolved from the service locator on every access rather than kept in a field.
        /// ContextSite and UseBuiltInFlow are switched through it around export and import.
        /// </summary>
        protected ICmsContext CmsContext { get { return DependencyServiceLocator.Current.GetInstance<ICmsContext>(); } }

        public CmsSiteImportExportManager()
        {
            _siteService = new CmsSiteService();
            _siteGroupService = new BusinessServiceFacade<CmsSiteGroup, int>();
            _contentTypeService = new CmsContentTypeService();
            _contentService = new CmsContentService();
            _templateService = new CmsTemplateService();
            _templateRegionService = new BusinessServiceFacade<CmsTemplateRegion, int>();
            _mediaService = new CmsMediaService();
            _mediaContentService = new CmsMediaContentService();
            _mediaFileService = new CmsMediaFileService();
            _moduleService = new CmsModuleService();
            _pageService = new CmsPageService();
            _pageControlService = new CmsPageControlService();
            _mimeTypeService = new CmsMimeTypeService();
            _metaFieldService = new CmsEntityMetaFieldService();
            _metaFieldLinkService = new CmsEntityMetaFieldLinkService();
            _metaService = new BusinessServiceFacade<CmsEntityMeta, int>();
            _mediaContentFileLinkService = new BusinessServiceFacade<CmsMediaContentFileLink, int>();
        }

        /// <summary>
        /// Builds the entity graph, serializes it with StoreMe, encodes the string as UTF-8 and
        /// GZip-compresses it into the returned array. Import accepts exactly this format.
        /// </summary>
        [ComVisible(false)]
        public byte[] Export(CmsSite site)
        {
            Guard.ArgumentNotNull(site, "site");

            CmsSiteEntities siteEntities = ExportEntities(site);

            byte[] serializedSite = null;

            using (var stream = new MemoryStream())
            {
                // leaveOpen is true so that disposing the GZip stream, which writes its remaining
                // compressed data and footer, leaves the MemoryStream readable afterwards.
                using (var archive = new GZipStream(stream, CompressionMode.Compress, true))
                {
                    serializedSite = Encoding.UTF8.GetBytes(siteEntities.StoreMe());
                    archive.Write(serializedSite, 0, serializedSite.Length);
                }
                // Read only after the GZip stream has been disposed, because reading inside the
                // inner using block could return an incomplete archive.
                serializedSite = stream.ToArray();
            }

            return serializedSite;
        }

        /// <summary>
        /// Decompresses an array produced by Export, decodes it as UTF-8, rebuilds the
        /// CmsSiteEntities graph with DigUpFromString and inserts it as a new site. Input that is
        /// not GZip data makes the decompression read throw.
        /// </summary>
        [ComVisible(false)]
        public CmsSite Import(byte[] bytes)
        {
            Guard.ArgumentNotNull(bytes, "bytes");

            string staff = string.Empty;

            using (MemoryStream stream = new MemoryStream(bytes))
            {
                stream.Position = 0;
                using (GZipStream archive = new GZipStream(stream, CompressionMode.Decompress))
                {
                    byte[] buffer = new byte[0];

                    var ms = new byte[512];
                    int d;
                    do
                    {
                        // Reads up to 512 decompressed bytes per pass, and a return of 0 marks the
                        // end of the data. For 1300 bytes of output the passes yield 512, 512, 276
                        // and then 0.
                        d = archive.Read(ms, 0, ms.Length);
                        if (d == 0)
                        {
                            break;
                        }

                        // The buffer grows by exactly the bytes just read, and the chunk is copied
                        // to its old end. After the second pass, for example, the length goes from
                        // 512 to 1024 and the copy starts at offset 512.
                        Array.Resize(ref buffer, buffer.Length + d);
                        Array.Copy(ms, 0, buffer, buffer.Length - d, d);

                    } while (true);

                    staff = Encoding.UTF8.GetString(buffer);
                }
            }

            CmsSiteEntities siteEntities = staff.DigUpFromString<CmsSiteEntities>();

            return ImportEntities(siteEntities);
        }

        /// <summary>
        /// Duplicates a site without compression. The graph is serialized and read back, so the
        /// import works on a separate copy, and the new site is then given newSiteName. The import
        /// has already added the site under the exported name inside its transaction, and the
        /// rename is stored afterwards by a separate Save call.
        /// </summary>
        [ComVisible(false)]
        public CmsSite Clone(CmsSite site, string newSiteName)
        {
            Guard.ArgumentNotNull(site, "site");
            Guard.ArgumentNotNull(newSiteName, "newSiteName");

            CmsSiteEntities siteEntities = ExportEntities(site);

            string xml = siteEntities.StoreMe();
            CmsSiteEntities clonedSiteEntities = xml.DigUpFromString<CmsSiteEntities>();
            CmsSite clonedSite = ImportEntities(clonedSiteEntities);
            clonedSite.SiteName = newSiteName;

            _siteService.Save(clonedSite);

            return clonedSite;

        }

        /// <summary>
        /// Collects the site's data while the given site is CmsContext.ContextSite, and restores
        /// the previous context site before returning. Meta export runs last because it reads the
        /// pages gathered just before it.
        /// </summary>
        private CmsSiteEntities ExportEntities(CmsSite site)
        {
            Guard.ArgumentNotNull(site, "site");

            CmsSiteEntities siteEntities = new CmsSiteEntities();

            var originContextSite = CmsContext.ContextSite;
            CmsContext.ContextSite = site;

            siteEntities.Site = site;
            siteEntities.SiteGroup = site.SiteGroup;

            //Content
            ExportCmsContents(site, siteEntities);

            //Template
            ExportCmsTemplates(site, siteEntities);

            //Media
            ExportCmsMedia(site, siteEntities);

            //Module
            ExportCmsModules(site, siteEntities);

            //Page
            ExportCmsPages(site, siteEntities);

            //Meta
            ExportCmsMetas(siteEntities);

            CmsContext.ContextSite = originContextSite;

            return siteEntities;
        }

        /// <summary>
        /// Inserts the graph as a new site in one transaction covering every entity type the import
        /// touches. Any exception rolls the transaction back and is rethrown. UseBuiltInFlow is off
        /// during the import and is set back to true in the finally block, not to its earlier
        /// value.
        /// </summary>
        private CmsSite ImportEntities(CmsSiteEntities siteEntities)
        {
            Guard.ArgumentNotNull(siteEntities, "siteEntities");
            Guard.ArgumentNotNull(siteEntities.Site, "siteEntities.Site");
            Guard.ArgumentNotNull(siteEntities.SiteGroup, "siteEntities.SiteGroup");

            using (var bst = new BusinessServiceTransaction<CmsSiteGroup>()
                .With<CmsSite>()
                .With<CmsContentType>()
                .With<CmsTemplate>()
                .With<CmsTemplateRegion>()
                .With<CmsMedia>()
                .With<CmsMediaContent>()
                .With<CmsMediaFile>()
                .With<CmsMediaContentFileLink>()
                .With<CmsMimeType>()
                .With<CmsContent>()
                .With<CmsPage>()
                .With<CmsPageControl>()
                .With<CmsModule>()
                .With<CmsEntityMetaField>()
                .With<CmsEntityMetaFieldLink>()
                .With<CmsEntityMeta>()
                .With<CmsEntityMetaInformation>())
            {
                var originContextSite = CmsContext.ContextSite;

                CmsContext.UseBuiltInFlow = false;

                try
                {
                    // The site is created first because later steps read _site. It also becomes
                    // the context site for the inserts that follow.
                    var site = ImportCmsSite(siteEntities);
                    CmsContext.ContextSite = site;

                    // Order matters here. Contents, templates and modules fill the maps that page
                    // and page-control import read, and meta import needs the page map, so pages
                    // and meta come last.
                    ImportCmsContent(siteEntities);

                    ImportCmsTemplates(siteEntities);

                    ImportCmsMedia(siteEntities);

                    ImportCmsModules(siteEntities);

                    ImportCmsPages(siteEntities);

                    ImportCmsMeta(siteEntities);

                    bst.Commit();

                    return site;
                }
                catch (Exception)
                {
                    bst.Rollback();
                    throw;
                }
                finally
                {
                    CmsContext.ContextSite = originContextSite;
                    CmsContext.UseBuiltInFlow = true;
                }
            }
        }

        /// <summary>
        /// Adds the metadata of the site and of every exported page to the graph. It must run after
        /// ExportCmsPages has filled entities.Pages.
        /// </summary>
        private static void ExportCmsMetas(CmsSiteEntities entities)
        {
            entities.AppendEntityMetaInformation(entities.Site.EntityMetaInformation);
            entities.AppendEntityMetaInformation(entities.Pages.Select(page => page.EntityMetaInformation));
        }

        private void ExportCmsPages(CmsSite site, CmsSiteEntities entities)
        {
            // All pages are loaded, then filtered by SiteId in memory.
            entities.Pages = _pageService.FindAll().Where(e => e.SiteId == site.Id).ToList();
            // The list procedure leaves PageControls null: each page is read one by one for its controls.
            entities.PageControls = entities.Pages.SelectMany(page => _pageService.FindOne(page.Id).PageControls).ToList();
        }

        /// <summary>
        /// Every module is exported whatever its site. Import reuses a module that already exists
        /// with the same ModuleName and PackageId.
        /// </summary>
        private void ExportCmsModules(CmsSite site, CmsSiteEntities entities)
        {
            entities.Modules = _moduleService.FindAll().ToList();
        }

        private void ExportCmsContents(CmsSite site, CmsSiteEntities entities)
        {
            // All content types are exported, but only the contents whose SiteId matches. Import
            // reuses content types by name.
            entities.ContentTypes = _contentTypeService.FindAll().ToList();
            entities.Contents = _contentService.FindAll().Where(e => e.SiteId == site.Id).ToList();
        }

        private void ExportCmsTemplates(CmsSite site, CmsSiteEntities entities)
        {
            // All templates are exported. Their regions are flattened into one list, and each
            // region keeps its TemplateId so it can be remapped on import.
            entities.Templates = _templateService.FindAll().ToList();
            entities.TemplateRegions = entities.Templates.SelectMany(template => template.TemplateRegions).ToList();
        }

        /// <summary>
        /// Media folders come from the site's filtered tree. Each folder is reloaded with FindOne
        /// to get its MediaContents, and their linked files and link rows are gathered into flat
        /// lists.
        /// </summary>
        private void ExportCmsMedia(CmsSite site, CmsSiteEntities entities)
        {
            entities.Media = FilterCmsMediaTreeBySiteId(_mediaService.FindAllWithSubfolders(), site.Id).ToList();
            entities.MediaContents = new List<CmsMediaContent>();
            entities.MediaFiles = new List<CmsMediaFile>();
            entities.MediaContentFileLinks = new List<CmsMediaContentFileLink>();
            foreach (var mediaItem in entities.Media)
            {
                var fullMediaItem = _mediaService.FindOne(mediaItem.Id);

                if (fullMediaItem.MediaContents != null && fullMediaItem.MediaContents.Any())
                {
                    entities.MediaContents.AddRange(fullMediaItem.MediaContents);
                    entities.MediaFiles.AddRange(fullMediaItem.MediaContents.SelectMany(e => e.LinkedFiles));
                    // Link rows are built here from LinkedFiles rather than loaded, so their own
                    // Id stays at its default and only the file Id, content Id and IsPrimary carry
                    // over. No de-duplication is done, so a file linked to two contents is added
                    // to MediaFiles twice.
                    entities.MediaContentFileLinks.AddRange(fullMediaItem.MediaContents
                        .SelectMany(mediaContent => mediaContent.LinkedFiles
                            .Select(mediaFile => new CmsMediaContentFileLink
                            {
                                MediaFileId = mediaFile.Id,
                                MediaContentId = mediaContent.Id,
                                IsPrimary = mediaFile.IsPrimary
                            })));
                }
            }
        }

        /// <summary>
        /// Keeps items of the site, plus site-less items whose parent was kept earlier in the
        /// sequence ordered by ParentMediaId. Example: folder 5 has SiteId 1 and no parent, and
        /// folder 7 has no SiteId and parent 5. Folder 5 comes first and is added, so folder 7
        /// passes the second test and is kept too. A site-less folder whose parent was not kept is
        /// dropped.
        /// </summary>
        private static IEnumerable<CmsMedia> FilterCmsMediaTreeBySiteId(IEnumerable<CmsMedia> mediaItems, int siteId)
        {
            var result = new List<CmsMedia>();

            var list = mediaItems.OrderBy(x => x.ParentMediaId);

            foreach (var mediaItem in list)
            {
                // && binds tighter than ||, so an item passes when its SiteId matches, or when it
                // has no SiteId and its parent is already in result.
                if (mediaItem.SiteId == siteId ||
                    !mediaItem.SiteId.HasValue && result.Any(x => x.Id == mediaItem.ParentMediaId))
                {
                    result.Add(mediaItem);
                }
            }

            return result;
        }

        /// <summary>
        /// Turns a flat list into a forest. The parent-ordered list is walked from the end, and
        /// each item whose parent is in the list is appended to that parent's SubFolders and
        /// removed. The items left are returned as roots. Example: for 1 (no parent), 2 (parent 1)
        /// and 3 (parent 2), 3 goes under 2, then 2 under 1, and only 1 is returned. The SubFolders
        /// of the passed objects are changed in place.
        /// </summary>
        [ComVisible(false)]
        public IEnumerable<CmsMedia> TransformToTree(IEnumerable<CmsMedia> mediaItems)
        {
            var items = mediaItems.OrderBy(x => x.ParentMediaId).ToList();

            int length = items.Count();

            // Walking backwards keeps the index valid after Remove, because only the element at i
            // leaves the list and later positions have already been handled.
            for (int i = length - 1; i >= 0; i--)
            {
                var element = items[i];

                var parent = items.FirstOrDefault(x => x.Id == element.ParentMediaId);

                if (parent == null)
                {
                    continue;
                }

                if (parent.SubFolders == null)
                {
                    parent.SubFolders = new List<CmsMedia>();
                }

                // SubFolders is rebuilt as a new list and reassigned, so the added element does
                // not rely on the existing SubFolders object supporting Add.
                var subFolders = parent.SubFolders.ToList();
                subFolders.Add(element);
                parent.SubFolders = subFolders;
                items.Remove(element);
            }

            return items;
        }

        /// <summary>
        /// Imports metadata in three passes. Fields are matched by name and type, and links by
        /// entity type and mapped field. Each reused or new Id is mapped. Then every value whose
        /// link is in the export is inserted as a new row, with its link and entity ids remapped.
        /// </summary>
        private void ImportCmsMeta(CmsSiteEntities siteEntities)
        {
            var metaFieldsMap = new ImportMap<CmsEntityMetaField>();
            foreach (var metaField in siteEntities.MetaFields)
            {
                var possibleExistedMetafield =
                    _metaFieldService.FindByName(metaField.MetaFieldName, metaField.MetaFieldType);

                CmsEntityMetaField newOrExistedMetaField;
                if (possibleExistedMetafield == null)
                {
                    newOrExistedMetaField = CloneEntity(metaField);
                    _metaFieldService.Add(newOrExistedMetaField);
                }
                else
                {
                    newOrExistedMetaField = possibleExistedMetafield;
                }
                metaFieldsMap[metaField.Id] = newOrExistedMetaField.Id;
            }

            var metaFieldLinksMap = new ImportMap<CmsEntityMetaFieldLink>();

            foreach (var metaFieldLink in siteEntities.MetaFieldLinks)
            {
                // The field Id is read from metaFieldsMap, so the field pass must come first.
                // SingleOrDefault throws if the target already holds two links of this entity type
                // for the same field.
                var mfLink = _metaFieldLinkService.FindForEntityType(metaFieldLink.EntityTypeParameter)
                    .SingleOrDefault(e => e.EntityMetaFieldId == metaFieldsMap[metaFieldLink.EntityMetaFieldId]);
                if (mfLink == null)
                {
                    mfLink = CloneEntity(metaFieldLink);
                    mfLink.EntityMetaFieldId = metaFieldsMap[metaFieldLink.EntityMetaFieldId];
                    _metaFieldLinkService.Add(mfLink);
                }
                metaFieldLinksMap[metaFieldLink.Id] = mfLink.Id;
            }

            foreach (var meta in siteEntities.Metas)
            {
                // Values whose link is not among the exported links are skipped.
                var metaFieldLink = siteEntities.MetaFieldLinks.SingleOrDefault(e => e.Id == meta.EntityMetaFieldLinkId);
                if (metaFieldLink == null)
                {
                    continue;
                }
                var newMeta = CloneEntity(meta);
                newMeta.EntityMetaFieldLinkId = metaFieldLinksMap[meta.EntityMetaFieldLinkId];
                // Page values point at the new page through _pagesMap, and site values point at
                // the new site. Values for other entity types keep the exported EntityId.
                if (metaFieldLink.EntityTypeParameter == "Page")
                {
                    newMeta.EntityId = _pagesMap[meta.EntityId];
                }
                else if (metaFieldLink.EntityTypeParameter == "Site")
                {
                    newMeta.EntityId = _site.Id;
                }

                _metaService.Add(newMeta);
            }
        }

        /// <summary>
        /// Inserts pages in export order, then their controls. A page's parent must be imported
        /// before the page, since the parent's new Id is read from _pagesMap. Each control has its
        /// page, region, module and content ids remapped through maps filled by earlier steps.
        /// </summary>
        private void ImportCmsPages(CmsSiteEntities siteEntities)
        {
            _pagesMap = new ImportMap<CmsPage>();

            foreach (var page in siteEntities.Pages)
            {
                var newPage = CloneEntity(page);
                newPage.ParentPageId = page.ParentPageId.HasValue ? _pagesMap[page.ParentPageId.Value] : (int?)null;
                newPage.TemplateId = _templatesMap[page.TemplateId];

                // The meta values for this page are the exported ones whose link targets the
                // page's TypeParameter and whose EntityId is the page's exported Id. They are
                // attached to the new page before it is added.
                var metaLinks = siteEntities.MetaFieldLinks
                    .Where(e => e.EntityTypeParameter == newPage.TypeParameter)
                    .Select(e => e.Id);

                var metas = siteEntities.Metas
                                    .Where(e =>
                                        metaLinks.Contains(e.EntityMetaFieldLinkId) &&
                                        e.EntityId == page.Id)
                                    .ToList();

                newPage.EntityMetaInformation = new CmsEntityMetaInformation() { Metas = metas };

                _pageService.Add(newPage);
                _pagesMap[page.Id] = newPage.Id;
            }

            _pageControlsMap = new ImportMap<CmsPageControl>();
            foreach (var pageControl in siteEntities.PageControls)
            {
                var newPageControl = CloneEntity(pageControl);
                newPageControl.PageId = _pagesMap[pageControl.PageId];
                newPageControl.TemplateRegionId = _templateRegionsMap[pageControl.TemplateRegionId];
                newPageControl.ModuleId = pageControl.ModuleId.HasValue ? _modulesMap[pageControl.ModuleId.Value] : (int?)null;
                newPageControl.PageControlContentId = pageControl.PageControlContentId.HasValue ? _contentsMap[pageControl.PageControlContentId.Value] : (int?)null;

                _pageControlService.Add(newPageControl);
                _pageControlsMap[pageControl.Id] = newPageControl.Id;
            }
        }

        /// <summary>
        /// Looks each module up by ModuleName and PackageId among all modules, loading the full
        /// list once per exported module. A match is reused; otherwise a copy is added.
        /// SingleOrDefault throws if two existing modules match.
        /// </summary>
        private void ImportCmsModules(CmsSiteEntities siteEntities)
        {
            _modulesMap = new ImportMap<CmsModule>();

            foreach (var module in siteEntities.Modules)
            {
                var existModule = _moduleService.FindAll().SingleOrDefault(e => e.ModuleName == module.ModuleName
                                                                             && e.PackageId == module.PackageId);
                if (existModule == null)
                {
                    existModule = CloneEntity(module);
                    _moduleService.Add(existModule);
                }
                _modulesMap[module.Id] = existModule.Id;
            }
        }

        /// <summary>
        /// Copies the subfolders of a folder that has already been inserted, recursively. The
        /// argument is the inserted clone, and its SubFolders are walked. Each child copy is linked
        /// to the parent's new Id, which exists because the parent was added before this call.
        /// </summary>
        private void InsertSubFolders(CmsMedia media)
        {
            if (media.SubFolders != null && media.SubFolders.Any())
            {
                foreach (var subFolder in media.SubFolders)
                {
                    var newSubFolder = CloneEntity(subFolder);
                    newSubFolder.ParentMediaId = media.Id;

                    _mediaService.Add(newSubFolder);
                    _mediaMap[subFolder.Id] = newSubFolder.Id;

                    // Recursion goes into the new child, so its own SubFolders are handled the
                    // same way. The depth of recursion equals the depth of the folder tree.
                    InsertSubFolders(newSubFolder);
                }
            }
        }

        /// <summary>
        /// Recreates the folder tree, then the media contents with remapped MediaId, then the media
        /// files under new names with physical copies, and finally the content-file links. Only
        /// root folders get the _Copy suffix; subfolders keep their names.
        /// </summary>
        private void ImportCmsMedia(CmsSiteEntities siteEntities)
        {
            if (siteEntities.Media != null && siteEntities.Media.Any())
            {
                _mediaMap = new ImportMap<CmsMedia>();

                foreach (var media in TransformToTree(siteEntities.Media))
                {
                    // Предполагаем, что работаем только с корневыми папками.
                    var newRootMedia = CloneEntity(media);
                    newRootMedia.FolderName += "_Copy"; // Иначе - может выдать исключение из-за уникальности FolderName

                    _mediaService.Add(newRootMedia);
                    _mediaMap[media.Id] = newRootMedia.Id;

                    InsertSubFolders(newRootMedia);
                }
            }

            if (siteEntities.MediaContents != null && siteEntities.MediaContents.Any())
            {
                _mediaContentsMap = new ImportMap<CmsMediaContent>();
                foreach (var mediaContent in siteEntities.MediaContents)
                {
                    var newMediaContent = CloneEntity(mediaContent);
                    // Each content's folder must be in _mediaMap, which holds the roots and all
                    // nested subfolders.
                    newMediaContent.MediaId = _mediaMap[mediaContent.MediaId];
                    _mediaContentService.Add(newMediaContent);
                    _mediaContentsMap[mediaContent.Id] = newMediaContent.Id;
                }
            }

            if (siteEntities.MediaFiles != null && siteEntities.MediaFiles.Any())
            {
                _mediaFilesMap = new ImportMap<CmsMediaFile>();
                foreach (var mediaFile in siteEntities.MediaFiles)
                {
                    var newMediaFile = CloneEntity(mediaFile);

                    // Необходимо создать уникальное имя и скопировать файл с новым именем.
                    string extension = mediaFile.LinkedFileName.Substring(mediaFile.LinkedFileName.IndexOf('.'));
                    // The extension is everything from the first dot, so photo.large.jpg keeps
                    // .large.jpg and becomes a GUID followed by that suffix. A name without a dot
                    // makes Substring(-1) throw ArgumentOutOfRangeException, which rolls back the
                    // import.
                    newMediaFile.LinkedFileName = string.Concat(Guid.NewGuid(), extension);

                    _mediaFileService.Add(newMediaFile);
                    _mediaFilesMap[mediaFile.Id] = newMediaFile.Id;

                    // The asset folder is mapped to a physical path for each file. Both the source
                    // name and the new name are resolved through CombineWithinFolder. File.Copy
                    // throws if the source file is missing or the target already exists.
                    string physicalPath = CmsContext.MapPath(CmsConfiguration.AssetUploadPath);
                    File.Copy(CombineWithinFolder(physicalPath, mediaFile.LinkedFileName), CombineWithinFolder(physicalPath, newMediaFile.LinkedFileName));
                }

                // Links are imported only inside this branch, so they are skipped when the export
                // holds no media files.
                foreach (var mfContentLink in siteEntities.MediaContentFileLinks)
                {
                    var newlink = CloneEntity(mfContentLink);
                    newlink.MediaContentId = _mediaContentsMap[mfContentLink.MediaContentId];
                    newlink.MediaFileId = _mediaFilesMap[mfContentLink.MediaFileId];

                    _mediaContentFileLinkService.Add(newlink);
                }
            }
        }

        /// <summary>
        /// Every template is copied with _Copy appended. Its SiteId and SiteGroupId are switched to
        /// the new site's values when set and left null otherwise. Regions are then matched by name
        /// within the new template and added only when no region of that name exists there.
        /// </summary>
        private void ImportCmsTemplates(CmsSiteEntities siteEntities)
        {
            if (siteEntities.Templates != null && siteEntities.Templates.Any())
            {
                _templatesMap = new ImportMap<CmsTemplate>();

                foreach (var template in siteEntities.Templates)
                {
                    var newTemplate = CloneEntity(template);
                    newTemplate.SiteId = template.SiteId.HasValue ? _site.Id : (int?)null;
                    newTemplate.SiteGroupId = template.SiteGroupId.HasValue ? _site.SiteGroupId : (int?)null;

                    // Иначе - может выдать исключение из-за уникальности TemplateName
                    newTemplate.TemplateName += "_Copy";

                    _templateService.Add(newTemplate);
                    _templatesMap[template.Id] = newTemplate.Id;
                }
            }

            _templateRegionsMap = new ImportMap<CmsTemplateRegion>();
            foreach (var templateRegion in siteEntities.TemplateRegions)
            {
                // The new template is reloaded so its current TemplateRegions can be checked
                // before a region is added. SingleOrDefault throws if two regions share the name.
                var template = _templateService.FindOne(_templatesMap[templateRegion.TemplateId]);

                var newtemplateRegion =
                    template.TemplateRegions.SingleOrDefault(
                        e => e.TemplateRegionName == templateRegion.TemplateRegionName);
                if (newtemplateRegion == null)
                {
                    newtemplateRegion = CloneEntity(templateRegion);
                    newtemplateRegion.TemplateId = _templatesMap[templateRegion.TemplateId];
                    _templateRegionService.Add(newtemplateRegion);
                }
                _templateRegionsMap[templateRegion.Id] = newtemplateRegion.Id;
            }
        }

        /// <summary>
        /// Content types are matched by ContentTypeName against all existing types and reused when
        /// found. Otherwise they are copied, with site and group set to the new site's values.
        /// Every exported content is copied with its ContentTypeId remapped.
        /// </summary>
        private void ImportCmsContent(CmsSiteEntities siteEntities)
        {
            _contentTypesMap = new ImportMap<CmsContentType>();

            var contentTypes = siteEntities.ContentTypes;

            foreach (var cmsContentType in contentTypes)
            {
                // FindAll is called again for each exported type, and FirstOrDefault takes the
                // first existing type with the same name.
                var possibleExistedContentType =
                    _contentTypeService
                    .FindAll()
                    .FirstOrDefault(
                        exCmsType => exCmsType.ContentTypeName == cmsContentType.ContentTypeName);

                CmsContentType newOrExistedContentType;
                if (possibleExistedContentType == null)
                {
                    newOrExistedContentType = CloneEntity(cmsContentType);
                    newOrExistedContentType.SiteId = cmsContentType.SiteId.HasValue ? _site.Id : (int?)null;
                    newOrExistedContentType.SiteGroupId = cmsContentType.SiteGroupId.HasValue ? _site.SiteGroupId : (int?)null;
                    _contentTypeService.Add(newOrExistedContentType);
                }
                else
                {
                    newOrExistedContentType = possibleExistedContentType;
                }
                _contentTypesMap[cmsContentType.Id] = newOrExistedContentType.Id;
            }

            _contentsMap = new ImportMap<CmsContent>();

            foreach (var content in siteEntities.Contents)
            {
                var newContent = CloneEntity(content);
                newContent.ContentTypeId = _contentTypesMap[content.ContentTypeId];

                _contentService.Add(newContent);
                _contentsMap[content.Id] = newContent.Id;
            }
        }

        /// <summary>
        /// Reuses or creates the site group, then adds a new site. Only the site's name and group
        /// are taken from the export, and the site is marked as tracked before it is added.
        /// </summary>
        private CmsSite ImportCmsSite(CmsSiteEntities siteEntities)
        {
            // The group is looked up by its exported Id. It is reused only if it has the same name;
            // otherwise a group with that name is looked up, or created if none exists.
            var siteGroup = _siteGroupService.FindOne(siteEntities.SiteGroup.Id);
            if (siteGroup != null && siteGroup.SiteGroupName != siteEntities.SiteGroup.SiteGroupName)
            {
                siteGroup = _siteGroupService.FindAll()
                    .FirstOrDefault(e => e.SiteGroupName == siteEntities.SiteGroup.SiteGroupName);
            }

            if (siteGroup == null)
            {
                siteGroup = new CmsSiteGroup() { SiteGroupName = siteEntities.SiteGroup.SiteGroupName };
                _siteGroupService.Add(siteGroup);
            }

            // _site is set here and read by the later import steps.
            _site = new CmsSite
            {
                SiteName = siteEntities.Site.SiteName,
                SiteGroupId = siteGroup.Id,
                SiteGroup = siteGroup,
            };

            TrackingEntityObjectMediator.TrackEntity(_site);

            _siteService.Add(_site);

            return _site;
        }

        /// <summary>
        /// Resolves fileName inside folder and rejects any result outside it. A separator is
        /// appended to the root so that a sibling such as C:\assetsX\a.jpg does not pass as inside
        /// C:\assets. A name like ..\web.config resolves above the root and throws
        /// InvalidDataException. The comparison ignores case.
        /// </summary>
        private static string CombineWithinFolder(string folder, string fileName)
        {
            string root = Path.GetFullPath(folder);
            string fullPath = Path.GetFullPath(Path.Combine(root, fileName));
            string separator = Path.DirectorySeparatorChar.ToString();
            string rootWithSeparator = root.EndsWith(separator) ? root : root + separator;

            if (!fullPath.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Media file name points outside the asset upload folder: " + fileName);
            }

            return fullPath;
        }

        /// <summary>
        /// Makes the copy the latest revision, not yet completed, not deleted and outside any
        /// workflow.
        /// </summary>
        private static void SetRevisionableEntityState(CmsRevisionableEntityObject entityObject)
        {
            entityObject.IsLatestRevision = true;
            entityObject.IsLatestCompletedRevision = false;
            entityObject.IsDeleted = false;
            entityObject.WorkflowId = null;
        }

        /// <summary>
        /// The copy starts unpublished, with no publish start or end date.
        /// </summary>
        private static void SetPublishedEntityState(IPublishedEntityObject entityObject)
        {
            entityObject.IsPublished = false;
            entityObject.PublishStartDate = null;
            entityObject.PublishEndDate = null;
        }

        /// <summary>
        /// Every row the import inserts is made through here, except the site and any missing site
        /// group. The entity is copied with FastClone and its Id reset to 0, so the copy carries no
        /// exported Id and the new Id is read back after Add. Revision, publish, site and tracking
        /// state are then set according to the interfaces the copy implements.
        /// </summary>
        private static TEntity CloneEntity<TEntity>(TEntity entity)
            where TEntity : Int32EntityObject
        {
            var clone = entity.FastClone();

            clone.Id = 0;

            if (clone is CmsRevisionableEntityObject)
            {
                SetRevisionableEntityState(clone as CmsRevisionableEntityObject);
            }

            if (clone is IPublishedEntityObject)
            {
                SetPublishedEntityState(clone as IPublishedEntityObject);
            }

            // NOTE: Just casting SiteEntity.Site to current site.
            if (clone is ISiteAwareEntityObject)
            {
                SiteAwareEntityObjectMediator.SetSiteEntity(clone as ISiteAwareEntityObject);
            }

            if (clone is ITrackingEntityObject)
            {
                TrackingEntityObjectMediator.TrackEntity(clone as ITrackingEntityObject);
            }

            return clone;
        }
    }
}
