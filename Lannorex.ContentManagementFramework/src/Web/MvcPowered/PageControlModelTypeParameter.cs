/*
 * Describes one named, numbered parameter with an untyped value, a simple flag, an editor string
 * and extra values, all settable and hidden from COM.
 */
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    [ComVisible(false)]
    public class PageControlModelTypeParameter
    {
        /// <summary>
        /// Typed as object, so readers must cast it to the type they expect.
        /// </summary>
        [ComVisible(false)]
        public object Value { get; set; }

        [ComVisible(false)]
        public string Name { get; set; }

        [ComVisible(false)]
        public int Id { get; set; }

        [ComVisible(false)]
        public bool IsSimple { get; set; }

        [ComVisible(false)]
        public string Editor { get; set; }

        [ComVisible(false)]
        public object AdditionalValues { get; set; }
    }
}
