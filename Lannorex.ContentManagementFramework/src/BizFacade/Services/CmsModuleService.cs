/*
 * Overrides FindAll so modules are listed through a module-specific select-all command, whose
 * parameter passes through SiteAwareEntityObjectMediator.SetSiteEntity before configuration.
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
	public class CmsModuleService : CmsSiteBusinessService<CmsModule>
	{
		[ComVisible(false)]
		public override IEnumerable<CmsModule> FindAll()
		{
			var command = DependencyServiceLocator.Current.GetInstance<CmsModuleSelectAllCommand>();
		    // The parameter gets no fields of its own here; the mediator call is the only step
		    // applied to it before ConfigureCommand.
		    var commandParameter = new CmsModuleSelectAllCommandParameter();
            SiteAwareEntityObjectMediator.SetSiteEntity(commandParameter);
            command.ConfigureCommand(commandParameter);
			return Find(command);
		}
	}
}
