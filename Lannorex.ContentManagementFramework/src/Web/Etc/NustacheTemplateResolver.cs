using System.Collections.Generic;
using Lannorex.DomainFramework.Common;
using Stubble.Core.Builders;

namespace Lannorex.ContentManagementFramework.Web.Etc
{
	/// <summary>
	/// Default ITemplateResolver: fills Mustache templates (rendered with Stubble). Helpers are
	/// Mustache partials, used in a template as {{&gt;name}}.
	/// </summary>
	public class NustacheTemplateResolver : ITemplateResolver
	{
		private readonly Dictionary<string, string> _helpers = new Dictionary<string, string>();

		public void AddHelper(string name, string helperTemplate)
		{
			Guard.ArgumentNotEmpty(name, "name");
			_helpers[name] = helperTemplate;
		}

		public string Resolve(string template, Dictionary<string, object> model)
		{
			return new StubbleBuilder().Build().Render(template ?? string.Empty, model ?? new Dictionary<string, object>(), _helpers);
		}
	}
}
