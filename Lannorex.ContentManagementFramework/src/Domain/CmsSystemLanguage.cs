using System;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Language that pages and contents can be written in.
	/// </summary>
	[Serializable]
	public class CmsSystemLanguage : Int32EntityObject
	{
		public virtual string SystemLanguageName { get; set; }

		/// <summary>
		/// Culture name, e.g. "en-US".
		/// </summary>
		public virtual string CultureName { get; set; }

		public override string TypeParameter
		{
			get { return "SystemLanguage"; }
		}
	}
}
