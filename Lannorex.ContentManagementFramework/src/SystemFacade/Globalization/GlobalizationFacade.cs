/*
 * Holds process-wide globalization settings. The static constructor installs NGetTextFacade as the
 * gettext facade and CmsAdminMoFilesFinder as the .mo folder finder. Both can be replaced later
 * through their setters.
 */
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.SystemFacade.Globalization.NGetText;

namespace Lannorex.ContentManagementFramework.SystemFacade.Globalization
{
    [ComVisible(false)]
    public static class GlobalizationFacade
    {
        static GlobalizationFacade()
        {
            Current = new NGetTextFacade();
            MoFilesFinder = new CmsAdminMoFilesFinder();
        }

        [ComVisible(false)]
        public static IGetTextFacade Current { [ComVisible(false)]get; [ComVisible(false)]set; }
        internal static IMoFilesFinder MoFilesFinder { get; set; }
    }
}
