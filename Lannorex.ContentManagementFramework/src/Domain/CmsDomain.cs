using System;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Lannorex.DomainFramework.BusinessService;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Host name under which a site is reached.
	/// </summary>
	[Serializable]
	public class CmsDomain : CmsTrackingEntityObject
	{
		private CmsSite _site;

		public virtual string Hostname { get; set; }

		public virtual int SiteId { get; set; }

		/// <summary>
		/// Site, loaded by SiteId on first read; setting it sets SiteId.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsSite Site
		{
			get
			{
				if (_site == null && SiteId != 0)
				{
					_site = new BusinessServiceFacade<CmsSite, int>().FindOne(SiteId);
				}
				return _site;
			}
			set
			{
				SiteId = value != null ? value.Id : 0;
				_site = value;
			}
		}

		public override string TypeParameter
		{
			get { return "Domain"; }
		}
	}
}
