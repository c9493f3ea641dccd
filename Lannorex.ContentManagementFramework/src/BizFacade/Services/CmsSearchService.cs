/*
 * Searches the stored entities of TEntity for a query string and returns each hit mapped through a
 * projection fixed at construction. Search builds one command parameter carrying the query, the
 * context site and the administration-area flag, configures the locator-resolved command with it
 * and runs it through a business service facade.
 */
#region using...

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Searches the entities of one type within the context site (cms_sp_EntitySearch + type name)
	/// and shows each hit through the given projection.
	/// </summary>
	[ComVisible(false)]
	public class CmsSearchService<TEntity> : ICmsSearchService where TEntity : Int32EntityObject, new()
	{
		/// <summary>
		/// The constructor rejects null, so Search can apply this projection to every hit without
		/// checking it.
		/// </summary>
		private readonly Func<TEntity, CmsAdminSearchResult> _projection;

		public CmsSearchService(Func<TEntity, CmsAdminSearchResult> projection)
		{
			Guard.ArgumentNotNull(projection, "projection");
			_projection = projection;
		}

		[ComVisible(false)]
		public IEnumerable<CmsAdminSearchResult> Search(string searchQuery)
		{
			Guard.ArgumentNotNull(searchQuery, "searchQuery");
			var command = DependencyServiceLocator.Current.GetInstance<CmsEntitySearchCommand<TEntity>>();
			var parameter = new CmsEntitySearchCommandParameter { SearchQuery = searchQuery };
			SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
			// Copies IsInAdministrationArea from the current ICmsContext onto the parameter, so
			// the command knows the request comes from the administration.
			AdministrationAreaMediator.SetAreaFlag(parameter);
			command.ConfigureCommand(parameter);
			// ToList runs the query and the projection now, once, so later enumerations of the
			// result repeat neither.
			return new BusinessServiceFacade<TEntity, int>().Find(command).Select(_projection).ToList();
		}
	}
}
