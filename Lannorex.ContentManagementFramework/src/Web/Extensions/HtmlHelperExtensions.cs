using System;
using System.Linq.Expressions;
using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Web.Extensions
{
	/// <summary>
	/// Names and ids of form elements bound to a model property.
	/// </summary>
	public static class HtmlHelperExtensions
	{
		/// <summary>
		/// The element name the model binder reads the property from, with the template prefix.
		/// </summary>
		public static string GetClientFullName<TModel, TProperty>(this HtmlHelper<TModel> helper, Expression<Func<TModel, TProperty>> expression)
		{
			return helper.ViewData.TemplateInfo.GetFullHtmlFieldName(ExpressionHelper.GetExpressionText(expression));
		}

		/// <summary>
		/// The element id for the property, as the built-in editors generate it.
		/// </summary>
		public static MvcHtmlString GetClientIdFor<TModel, TProperty>(this HtmlHelper<TModel> helper, Expression<Func<TModel, TProperty>> expression)
		{
			return MvcHtmlString.Create(helper.ViewData.TemplateInfo.GetFullHtmlFieldId(ExpressionHelper.GetExpressionText(expression)));
		}
	}
}
