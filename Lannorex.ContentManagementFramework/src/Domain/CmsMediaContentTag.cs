using System;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Tag that media contents are marked with.
	/// </summary>
	[Serializable]
	public class CmsMediaContentTag : Int32EntityObject
	{
		public virtual string TagName { get; set; }

		public override string TypeParameter
		{
			get { return "MediaContentTag"; }
		}
	}
}
