namespace Lannorex.ContentManagementFramework.SystemFacade.Globalization
{
	/// <summary>
	/// Provides string translating.
	/// </summary>
	public interface IGetTextProvider
	{
		/// <summary>
		/// Gets a translated value for message id.
		/// </summary>
		/// <param name="original">The original string.</param>
		/// <param name="values">The extended parameters.</param>
		/// <returns>Translated string</returns>
		string GetText(string original, params object[] values);

		/// <summary>
		/// Gets a translated plural value for message id.
		/// </summary>
		/// <param name="single">The original value.</param>
		/// <param name="plural">The translated value.</param>
		/// <param name="number">The extended parameter for variety of translated value.</param>
		/// <param name="values">The extended parameters.</param>
		/// <returns>Translated string</returns>
		string GetPluralText(string single, string plural, long number, params object[] values);
	}
}
