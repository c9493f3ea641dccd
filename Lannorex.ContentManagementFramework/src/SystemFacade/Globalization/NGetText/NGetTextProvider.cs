/*
 * Adapts an NGettext catalog to IGetTextProvider. Each call goes straight to the catalog's
 * GetString or GetPluralString, with the format values passed along.
 */
using System.Runtime.InteropServices;
using NGettext;

namespace Lannorex.ContentManagementFramework.SystemFacade.Globalization.NGetText
{
    internal class NGetTextProvider : IGetTextProvider
    {
        private readonly ICatalog _catalog;

        public NGetTextProvider(ICatalog catalog)
        {
            _catalog = catalog;
        }

        [ComVisible(false)]
        public string GetText(string original, params object[] values)
        {
            return _catalog.GetString(original, values);
        }

        [ComVisible(false)]
        public string GetPluralText(string single, string plural, long number, params object[] values)
        {
            // The catalog picks the singular or plural form from number.
            return _catalog.GetPluralString(single, plural, number, values);
        }
    }
}
