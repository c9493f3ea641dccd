/*
 * Resolves template strings against a dictionary model, and accepts named helper templates through
 * AddHelper.
 */
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Web.Etc
{
	public interface ITemplateResolver
	{
		void AddHelper(string name, string helperTemplate);
		string Resolve(string template, Dictionary<string, object> model);
	}
}
