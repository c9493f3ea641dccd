/*
 * Reads media records through locator-resolved commands. Every method builds a
 * CmsMediaSelectCommandParameter, passes it to SiteAwareEntityObjectMediator.SetSiteEntity and
 * configures the command with it. FindOne uses the select-one command, while the other three share
 * the select-all command and differ only in which parameter field they set.
 */
#region references

using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	[ComVisible(false)]
	public class CmsMediaService : CmsSiteBusinessService<CmsMedia>
	{
        [ComVisible(false)]
		public override CmsMedia FindOne(int id)
        {
            var command = DependencyServiceLocator.Current.GetInstance<CmsMediaSelectOneCommand>();
            // The id travels as MediaId on the parameter type shared with the select-all queries.
            var commandParameter = new CmsMediaSelectCommandParameter {MediaId = id};
            SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);
            command.ConfigureCommand(commandParameter);
            return FindOne(command);
        }

        [ComVisible(false)]
        public override IEnumerable<CmsMedia> FindAll()
		{
            var command = DependencyServiceLocator.Current.GetInstance<CmsMediaSelectAllCommand>();
            var commandParameter = new CmsMediaSelectCommandParameter();
            SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);
            command.ConfigureCommand(commandParameter);
            return Find(command);
		}

		[ComVisible(false)]
		public IEnumerable<CmsMedia> FindWithMimeType(string mimeType)
		{
			// Same command and setup as FindAll, with MimeType set; mimeType is not checked for
			// null or empty here.
			var command = DependencyServiceLocator.Current.GetInstance<CmsMediaSelectAllCommand>();
		    var commandParameter = new CmsMediaSelectCommandParameter {MimeType = mimeType};
            SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);
            command.ConfigureCommand(commandParameter);
            return Find(command);
		}

		[ComVisible(false)]
		public IEnumerable<CmsMedia> FindAllWithSubfolders()
		{
			var command = DependencyServiceLocator.Current.GetInstance<CmsMediaSelectAllCommand>();
            // WithSubfolders is the only field set; how it shapes the result is left to the
            // command.
            var commandParameter = new CmsMediaSelectCommandParameter {WithSubfolders = true};
            SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);
			command.ConfigureCommand(commandParameter);
			return Find(command);
		}
	}
}
