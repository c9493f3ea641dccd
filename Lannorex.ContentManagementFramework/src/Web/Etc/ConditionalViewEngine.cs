/*
 * Wraps another view engine and checks the condition on each lookup, so one engine serves only
 * some requests. A declined lookup returns a not-found result with no searched locations, and the
 * engine collection then tries the next engine.
 */
using System;
using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Web.Etc
{
	/// <summary>
	/// Asks the inner engine only for requests the condition accepts; finds nothing otherwise.
	/// </summary>
	public class ConditionalViewEngine : IViewEngine
	{
		private readonly IViewEngine _inner;
		private readonly Func<ControllerContext, bool> _condition;

		public ConditionalViewEngine(IViewEngine inner, Func<ControllerContext, bool> condition)
		{
			_inner = inner;
			_condition = condition;
		}

		public ViewEngineResult FindPartialView(ControllerContext controllerContext, string partialViewName, bool useCache)
		{
			return _condition(controllerContext)
				? _inner.FindPartialView(controllerContext, partialViewName, useCache)
				: new ViewEngineResult(new string[0]);
		}

		public ViewEngineResult FindView(ControllerContext controllerContext, string viewName, string masterName, bool useCache)
		{
			return _condition(controllerContext)
				? _inner.FindView(controllerContext, viewName, masterName, useCache)
				: new ViewEngineResult(new string[0]);
		}

		public void ReleaseView(ControllerContext controllerContext, IView view)
		{
			// Release skips the condition check, because any view this engine hands out came from
			// the inner engine.
			_inner.ReleaseView(controllerContext, view);
		}
	}
}
