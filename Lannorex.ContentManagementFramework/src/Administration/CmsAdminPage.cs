using System.Runtime.InteropServices;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.SystemFacade.Globalization;

namespace Lannorex.ContentManagementFramework.Administration
{
	/// <summary>
	/// Страница.
	/// </summary>
	/// <typeparam name="T">Тип.</typeparam>
	[ComVisible(false)]
	public abstract class CmsAdminPage<T> : WebViewPage<T>
	{
		private string _resFile;

		/// <summary>
		/// Файл ресурсов
		/// </summary>
		[ComVisible(false)]
		public string ResFile
		{
			[ComVisible(false)]
			get { return _resFile; }
			[ComVisible(false)]
			set { _resFile = value; }
		}

		/// <summary>
		/// Возвращает переведеныый текст.
		/// </summary>
		/// <param name="original">Текст, который следует перевести. </param>
		/// <param name="values">Аргументы для подстановки в текст. Первый аргумент всегда подставляется вместо
		/// первого вхождения '{0}' и т.д.</param>
		/// <returns>Текст на нужном языке.</returns>
		[ComVisible(false)]
		public string _(string original, params object[] values)
		{
			// The values fill placeholders in the translated text, so the first value replaces
			// "{0}" and so on.
			return GetProvider().GetText(original, values);
		}

		/// <summary>
		/// Возвращает перевод с правильным падежом (или с правильной формой слова), если существуют.
		/// </summary>
		/// <param name="single">Текст в единственном числе. Этот текст будет использован для извлечения
		/// перевода, если переведен тот же текст для указанного количества.</param>
		/// <param name="plural">Текст во множественном числе.</param>
		/// <param name="number">Значение, на основании которого будет произведен выбор.
		/// В аргументах автоматически подставляется в первое вхождение {n}.
		/// Если для указанного значения перевод не найден, то будет возвращен текст в единственном числе.</param>
		/// <param name="values">Аргументы для подстановки в текст. Первый аргумент всегда подставляется вместо
		/// первого вхождения '{0}' и т.д.</param>
		/// <returns>Перевод.</returns>
		[ComVisible(false)]
		public string __(string single, string plural, long number, params object[] values)
		{
			// The translation form is chosen from number; when no form fits, the single text is
			// returned.
			return GetProvider().GetPluralText(single, plural, number, values);
		}

		/// <summary>
		/// Without a ResFile the "cms_Common" catalog section is used, and the current UI culture
		/// decides the language.
		/// </summary>
		private IGetTextProvider GetProvider()
		{
			return GlobalizationFacade.Current.WithDomain(ResFile??"cms_Common", System.Globalization.CultureInfo.CurrentUICulture);
		}

	}
}
