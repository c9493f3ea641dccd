using System;
using System.Runtime.InteropServices;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.SystemFacade.Globalization
{
    /// <summary>
    /// Ищем файл перевода для CMS и Admin-части.
    /// </summary>
    [ComVisible(false)]
    public class CmsAdminMoFilesFinder : MoFileFinderWithSuccessor
    {
        protected override string GetConcrete(string name)
        {
            // Если имя переводов начинается с "cms_" - отдаем ему начало пути.
            if (name.StartsWith("cms_"))
            {
                // IMapPath is resolved on every call, so it must be registered with the service
                // locator. The site path is mapped to a physical folder.
                return DependencyServiceLocator.Current.GetInstance<IMapPath>().MapPath("/admin/locale/");
            }

            // Null makes the base class ask its successor.
            return null;
        }
    }
}
