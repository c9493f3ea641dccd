/*
 * Event data carrying one entity of type T, settable only within its assembly.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	public class WorkflowEventArgs<T> : EventArgs
	{
		[ExcludeFromCodeCoverage]
		public T Entity { get; internal set; }
	}
}
