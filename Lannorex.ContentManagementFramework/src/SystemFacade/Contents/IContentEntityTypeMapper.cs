using System;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.SystemFacade.Contents
{
	/// <summary>
	/// Defines a mapper of CMS controls of type and their id.
	/// </summary>
	public interface IContentEntityTypeMapper
	{
		/// <summary>
		/// Each CMS control type maps to one content type id; a dictionary allows only one id per
		/// type.
		/// </summary>
		Dictionary<Type, int> Mappings { get; }
	}
}
