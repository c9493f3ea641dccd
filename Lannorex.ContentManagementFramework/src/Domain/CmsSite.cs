using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Site of a site group; reached through its domains (host names).
	/// </summary>
	[Serializable]
	public class CmsSite : CmsTrackingEntityObject
	{
		[NonSerialized]
		private CmsSiteGroup _siteGroup;

		[NonSerialized]
		private IEnumerable<CmsDomain> _domains;

		public CmsSite()
		{
		}

		/// <summary>
		/// A site object for the site with the given id.
		/// </summary>
		public CmsSite(int id)
		{
			Id = id;
		}

		public virtual string SiteName { get; set; }

		public virtual int SiteGroupId { get; set; }

		/// <summary>
		/// Site group, loaded by SiteGroupId on first read; setting it sets SiteGroupId.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsSiteGroup SiteGroup
		{
			get
			{
				if (_siteGroup == null && SiteGroupId != 0)
				{
					_siteGroup = new BusinessServiceFacade<CmsSiteGroup, int>().FindOne(SiteGroupId);
				}
				return _siteGroup;
			}
			set
			{
				SiteGroupId = value != null ? value.Id : 0;
				_siteGroup = value;
			}
		}

		/// <summary>
		/// Domains of the site, loaded once on first read.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public IEnumerable<CmsDomain> Domains
		{
			get
			{
				if (_domains == null && Id != 0)
				{
					var command = DependencyServiceLocator.Current.GetInstance<CmsDomainGetBySiteIdCommand>();
					command.ConfigureCommand(new CmsDomainGetBySiteIdCommandParameter { SiteId = Id });
					var domains = new BusinessServiceFacade<CmsDomain, int>().Find(command);
					_domains = domains != null ? domains.ToList() : new List<CmsDomain>();
				}
				return _domains;
			}
		}

		public override string TypeParameter
		{
			get { return "Site"; }
		}
	}
}
