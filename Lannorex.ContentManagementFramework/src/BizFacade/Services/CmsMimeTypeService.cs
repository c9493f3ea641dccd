/*
 * Looks up a MIME type record by its content type string through a locator-resolved command.
 * Unlike the site services it derives from BaseBusinessService and applies no site mediator step.
 */
#region references

using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	[ComVisible(false)]
	public class CmsMimeTypeService : BaseBusinessService<CmsMimeType, int>
	{
		[ComVisible(false)]
        public CmsMimeType GetByContentType(string contentType)
        {
			// Empty content types are rejected before the command is resolved; the command gets a
			// new parameter carrying only ContentType.
			Guard.ArgumentNotEmpty(contentType, "contentType");
            var command = DependencyServiceLocator.Current.GetInstance<CmsMimeTypeGetForContentTypeCommand>();
			command.ConfigureCommand(new CmsMimeTypeGetForContentTypeCommandParameter{ContentType = contentType});
            CmsMimeType result = FindOne(command);
            return result;
        }
    }
}
