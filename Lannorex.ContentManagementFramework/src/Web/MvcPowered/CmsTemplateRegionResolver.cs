using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// Finds the regions a template declares: each RenderRegion("name") call in a Razor layout.
	/// </summary>
	[ComVisible(false)]
	public static class CmsTemplateRegionResolver
	{
		private static readonly Regex _regionRegex = new Regex(@"RenderRegion\(\s*""([^""]+)""\s*\)", RegexOptions.Compiled);

		/// <summary>
		/// Region names in the order they first appear; none for a missing file or for template
		/// kinds other than MVC ones.
		/// </summary>
		[ComVisible(false)]
		public static IEnumerable<string> ResolveRegionsFromTemplate(CmsTemplateTypeKind templateType, string templateUrl)
		{
			if ((templateType != CmsTemplateTypeKind.MvcRazor && templateType != CmsTemplateTypeKind.MvcForm) || string.IsNullOrEmpty(templateUrl))
			{
				return new List<string>();
			}

			var path = DependencyServiceLocator.Current.GetInstance<IMapPath>().MapPath(templateUrl);
			return File.Exists(path)
				? _regionRegex.Matches(File.ReadAllText(path)).Cast<Match>().Select(p => p.Groups[1].Value).Distinct().ToList()
				: new List<string>();
		}
	}
}
