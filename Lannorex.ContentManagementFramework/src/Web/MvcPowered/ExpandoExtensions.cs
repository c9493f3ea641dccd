using System.Dynamic;
using Lannorex.ContentManagementFramework.SystemFacade.Utilities;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// Turns anonymous objects into models a view in another assembly can read with dynamic.
	/// </summary>
	public static class ExpandoExtensions
	{
		/// <summary>
		/// An ExpandoObject with the object's public properties and their current values.
		/// </summary>
		public static ExpandoObject ToExpando(this object obj)
		{
			return (ExpandoObject)DynamicObjectOperations.ToDynamic(obj);
		}
	}
}
