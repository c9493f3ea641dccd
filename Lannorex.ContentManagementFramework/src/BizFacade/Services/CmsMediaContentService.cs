/*
 * Adds and searches media content items through locator-resolved commands: each method builds a
 * command parameter, passes it through a mediator, configures the command with it and then runs
 * it.
 */
#region references

using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	[ComVisible(false)]
	public class CmsMediaContentService : CmsSiteBusinessService<CmsMediaContent>
	{
		[ComVisible(false)]
		public void AddMany(IEnumerable<CmsAdminMediaContent> mediaContents, int mediaId = 0)
		{
			// The whole batch goes to one create command; mediaId defaults to 0 and is passed
			// unchanged.
			Guard.ArgumentNotNull(mediaContents, "mediaContents");
			var command = DependencyServiceLocator.Current.GetInstance<CmsMediaContentCreateCommand>();
		    var commandParameter = new CmsMediaContentCreateCommandParameter
		        {
		            MediaId = mediaId,
                    MediaContents = mediaContents
		        };
		    // The parameter goes to TrackingEntityObjectMediator before ConfigureCommand, so the
		    // command is configured with the parameter as the mediator left it.
		    TrackingEntityObjectMediator.TrackEntity(commandParameter);
            command.ConfigureCommand(commandParameter);
			command.Execute();
		}

		[ComVisible(false)]
		public IEnumerable<CmsMediaContent> FindByKeywords(string keywords, int? mediaId = null)
		{
			// Empty keywords are rejected by Guard before any command is resolved; a null mediaId
			// is passed through unchanged.
			Guard.ArgumentNotEmpty(keywords, "keywords");
			var command = DependencyServiceLocator.Current.GetInstance<CmsMediaContentFindByKeywordsCommand>();
		    var commandParameter = new CmsMediaContentFindByKeywordsCommandParameter
		        {
		            MediaId = mediaId, 
                    SearchQuery = keywords
		        };
		    SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);
            command.ConfigureCommand(commandParameter);
			return Find(command);
		}
	}
}
