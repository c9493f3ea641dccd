using System;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Numbers of pages: all, drafts and published.
	/// </summary>
	[Serializable]
	public class CmsPageCounts : Int32EntityObject
	{
		public virtual int All { get; set; }

		public virtual int Drafts { get; set; }

		public virtual int Published { get; set; }

		public override string TypeParameter
		{
			get { return "PageCounts"; }
		}
	}
}
