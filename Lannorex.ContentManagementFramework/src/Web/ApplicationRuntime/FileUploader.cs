using System;
using System.IO;
using System.Web;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.ContentManagementFramework.SystemFacade.Utilities;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    /// <summary>
    /// Receives an uploaded file, whole or in chunks, into the asset upload folder and records
    /// it as a media file.
    /// </summary>
    public class FileUploader
    {
        private readonly string _fileName;
        private readonly HttpFileCollectionBase _files;
        private readonly HttpSessionStateBase _session;

        /// <param name="fileName">Original name of the file.</param>
        /// <param name="files">The request's files; the first one is the uploaded file or chunk.</param>
        /// <param name="session">Session of the uploading user; chunks of one user's file are kept apart from others'.</param>
        public FileUploader(string fileName, HttpFileCollectionBase files, HttpSessionStateBase session)
        {
            Guard.ArgumentNotEmpty(fileName, "fileName");
            Guard.ArgumentNotNull(files, "files");
            Guard.ArgumentNotNull(session, "session");
            _fileName = Path.GetFileName(fileName);
            _files = files;
            _session = session;
        }

        /// <summary>
        /// Appends chunk number chunk (0-based) of chunks; after the last one the file is stored.
        /// </summary>
        /// <param name="fileId">Media file whose content the upload replaces; a new media file when null.</param>
        /// <returns>The stored media file after the last chunk; null before it or without a file.</returns>
        public CmsMediaFile Upload(int chunk, int chunks, int? fileId = null)
        {
            if (_files.Count == 0 || _files[0] == null)
            {
                return null;
            }

            var uploadFolder = DependencyServiceLocator.Current.GetInstance<IMapPath>().MapPath(CmsConfiguration.AssetUploadPath);
            Directory.CreateDirectory(uploadFolder);
            var partPath = Path.Combine(uploadFolder, string.Format("{0}_{1}.part", _session.SessionID, _fileName));

            var posted = _files[0];
            using (var part = new FileStream(partPath, chunk == 0 ? FileMode.Create : FileMode.Append))
            {
                posted.InputStream.CopyTo(part);
            }

            if (chunk < chunks - 1)
            {
                return null;
            }

            var service = new CmsMediaFileService();
            var existing = fileId.HasValue ? service.FindOne(fileId.Value) : null;
            var mimeType = string.IsNullOrEmpty(posted.ContentType) ? null : new CmsMimeTypeService().GetByContentType(posted.ContentType);
            var size = ImageResizer.GetImageDimension(partPath);

            // A new file gets its generated linked name when it is added; a replaced file keeps
            // its own.
            var mediaFile = service.UploadToMediaFile(
                _fileName,
                existing != null ? existing.LinkedFileName : string.Empty,
                mimeType != null ? mimeType.Id : (int?)null,
                (int)new FileInfo(partPath).Length,
                size.HasValue ? size.Value.Height : (int?)null,
                size.HasValue ? size.Value.Width : (int?)null,
                existing != null ? existing.Id : (int?)null);

            // A replaced file goes with its resized copies (the size folders of ImageResizer).
            foreach (var oldFile in Directory.GetFiles(uploadFolder, mediaFile.LinkedFileName, SearchOption.AllDirectories))
            {
                File.Delete(oldFile);
            }
            File.Move(partPath, Path.Combine(uploadFolder, mediaFile.LinkedFileName));

            return mediaFile;
        }
    }
}
