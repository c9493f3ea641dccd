#region using...

using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис шаблонов страниц
	/// </summary>
	[ComVisible(false)]
	public class CmsTemplateService : CmsSiteBusinessService<CmsTemplate>
	{
		/// <summary>
		/// The template marked as default among those of the context site, the site's own before one
		/// that every site sees (no SiteId), else the first of them; null when the site has none.
		/// </summary>
		[ComVisible(false)]
		public virtual CmsTemplate DefaultTemplate
		{
			get
			{
				var templates = FindAll().ToList();
				return templates.FirstOrDefault(p => p.IsDefault && p.SiteId.HasValue)
					?? templates.FirstOrDefault(p => p.IsDefault) ?? templates.FirstOrDefault();
			}
		}

		/// <summary>
		/// Templates of the context site (cms_sp_TemplateSelectAll).
		/// </summary>
		[ComVisible(false)]
		public override IEnumerable<CmsTemplate> FindAll()
		{
			var command = DependencyServiceLocator.Current.GetInstance<CmsTemplateSelectAllCommand>();
			var parameter = new CmsTemplateSelectAllCommandParameter();
			SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
			command.ConfigureCommand(parameter);
			return Find(command);
		}

		/// <summary>
		/// The template with its regions, within the context site (cms_sp_TemplateSelectOne).
		/// </summary>
		[ComVisible(false)]
		public override CmsTemplate FindOne(int id)
		{
			var command = DependencyServiceLocator.Current.GetInstance<CmsTemplateSelectOneCommand>();
			var parameter = new CmsTemplateSelectOneCommandParameter { TemplateId = id };
			SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
			command.ConfigureCommand(parameter);
			return FindOne(command);
		}
	}
}
