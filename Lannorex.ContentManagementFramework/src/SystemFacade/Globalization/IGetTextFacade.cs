using System.Globalization;

namespace Lannorex.ContentManagementFramework.SystemFacade.Globalization
{
	/// <summary>
	/// Defines a fabric of gettext provider.
	/// </summary>
	public interface IGetTextFacade
	{
		/// <summary>
		/// Creates a new instance of provider of string translating.
		/// </summary>
		/// <param name="name">The name of domain, .mo file name.</param>
		/// <param name="locale">The culture locale.</param>
		/// <returns>String translate provider</returns>
		IGetTextProvider WithDomain(string name, CultureInfo locale);
	}
}
