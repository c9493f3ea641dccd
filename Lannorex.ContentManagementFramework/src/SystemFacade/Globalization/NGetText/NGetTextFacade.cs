/*
 * Builds gettext providers for a domain and culture. The folder comes from
 * GlobalizationFacade.MoFilesFinder, and a .mo file is looked for under the full culture name
 * first, then under the two-letter language code.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using System.IO;

namespace Lannorex.ContentManagementFramework.SystemFacade.Globalization.NGetText
{
    [ComVisible(false)]
    public class NGetTextFacade : GetTextFacadeBase
    {
        protected override IGetTextProvider GetForDomain(string name, CultureInfo locale)
        {
            var folder = GlobalizationFacade.MoFilesFinder.GetPath(name);

            string path;
            // For ru-RU and name cms_admin it tries folder/ru-RU/cms_admin.mo, then
            // folder/ru/cms_admin.mo. The || stops at the first file that exists, and its path is
            // left in path.
            var exist = TryGetFilename(name, folder, locale.Name, out path)
                || TryGetFilename(name, folder, locale.TwoLetterISOLanguageName, out path);

            if (exist)
            {
                using (var stream = File.OpenRead(path))
                {
                    return new NGetTextProvider(new NGettext.Catalog(stream, locale));
                }
            }
            else
            {
                // When neither file exists, NGettext builds the catalog from the name, folder and
                // culture itself.
                return new NGetTextProvider(new NGettext.Catalog(name, folder, locale));
            }
        }

        private bool TryGetFilename(string name, string folder, string locale, out string file)
        {
            file = Path.Combine(folder, locale, name) + ".mo";
            return File.Exists(file);
        }
    }
}
