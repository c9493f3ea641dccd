/*
 * Stores metadata for uploaded media files and finds or removes them through locator-resolved
 * commands. The UploadToMediaFile overloads funnel into one method that either reuses an existing
 * record found by id or makes a new one, copies the upload's details onto it and then adds or
 * saves it. OnCreating fills in a linked file name when none is given. The folder query and the
 * removal pass their ids to the commands as a single comma-separated string.
 */
#region references

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.SystemFacade.Common;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	[ComVisible(false)]
	public class CmsMediaFileService : CmsSiteBusinessService<CmsMediaFile>
	{
		protected override void OnCreating(EntityPreEventArgs<CmsMediaFile, int> e)
		{
			Guard.ArgumentNotNull(e, "e");

			// Only a null or empty LinkedFileName is replaced; the generated name is built from
			// the extension of OriginalFileName, so for "report.pdf" GenerateGuidName is given
			// ".pdf".
			if(e.Entity != null && string.IsNullOrEmpty(e.Entity.LinkedFileName))
			{
				e.Entity.LinkedFileName = FileNameGenerator.GenerateGuidName(Path.GetExtension(e.Entity.OriginalFileName));
			}
			base.OnCreating(e);
		}

		[ComVisible(false)]
		public override CmsMediaFile FindOne(int id)
		{
			var command = DependencyServiceLocator.Current.GetInstance<CmsMediaFileSelectOneCommand>();
		    var commandParameter = new CmsMediaFileSelectOneCommandParameter {Id = id};
            SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);
            command.ConfigureCommand(commandParameter);
			return FindOne(command);
		}

		[ComVisible(false)]
		public CmsMediaFile UploadToMediaFile(string fileName, int? mimeTypeId, int fileLength)
        {
            // The empty linkedFileName passed here meets the null-or-empty check in OnCreating.
            return UploadToMediaFile(fileName, string.Empty, mimeTypeId, fileLength);
        }

		[ComVisible(false)]
		public CmsMediaFile UploadToMediaFile(string fileName, string linkedFileName, int? mimeTypeId, int fileLength)
        {
            return UploadToMediaFile(fileName, linkedFileName, mimeTypeId, fileLength, null, null, null);
        }

		[ComVisible(false)]
        public CmsMediaFile UploadToMediaFile(string fileName, string linkedFileName, int? mimeTypeId, int fileLength, int? imageHeight, int? imageWidth, int? existingFileId)
        {
            Guard.ArgumentNotEmpty(fileName, "fileName");
            CmsMediaFile fileObject = null;
            // An existingFileId that FindOne cannot resolve falls back to a new CmsMediaFile, so
            // the upload is added rather than failing.
            if (existingFileId.HasValue)
            {
                fileObject = FindOne(existingFileId.Value);
            }
            if (fileObject == null)
            {
                fileObject = new CmsMediaFile();
            }
		    // Every field is overwritten, LinkedFileName, Height and Width included, so updating
		    // an existing file with null dimensions clears them.
		    fileObject.OriginalFileName = fileName;
		    fileObject.LinkedFileName = linkedFileName;
		    fileObject.MimeTypeId = mimeTypeId;
		    fileObject.FileSize = fileLength;
            fileObject.Height = imageHeight;
            fileObject.Width = imageWidth;
            SiteAwareEntityObjectMediator.SetSiteEntity(fileObject);
            // IsNew decides between Add and Save; the returned object is the same instance that
            // was stored.
            if (fileObject.IsNew)
            {
                Add(fileObject);
            }
            else
            {
                Save(fileObject);
            }
            return fileObject;
        }

		[ComVisible(false)]
		public IEnumerable<CmsMediaFile> FindByFolderIds(IEnumerable<int> ids)
		{
			// Null or empty ids return null rather than an empty sequence; otherwise ids 3 and 7
			// are sent as "3,7". Unlike FindOne, no site mediator step is applied here.
			if (ids != null && ids.Any())
			{
				var command = DependencyServiceLocator.Current.GetInstance<CmsMediaFileSelectByFolderIdsCommand>();
			    var commandParameter = new CmsMediaFileSelectByFolderIdsCommandParameter {Ids = string.Join(",", ids)};
                command.ConfigureCommand(commandParameter);
				return Find(command);
			}
			return null;
		}

        [ComVisible(false)]
        public void RemoveByIds(IEnumerable<int> ids)
        {
            // Null or empty ids do nothing.
            if (ids != null && ids.Any())
            {
                var command = DependencyServiceLocator.Current.GetInstance<CmsMediaFileRemoveByIdsCommand>();
                var commandParameter = new CmsMediaFileRemoveByIdsCommandParameter {Ids = string.Join(",", ids)};
                command.ConfigureCommand(commandParameter);
                Execute(command);
            }
		}
	}
}
