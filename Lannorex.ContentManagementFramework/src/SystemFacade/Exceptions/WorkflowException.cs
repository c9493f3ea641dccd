using System;

namespace Lannorex.ContentManagementFramework.SystemFacade.Exceptions
{
	/// <summary>
	/// A workflow step that is not allowed, or that failed.
	/// </summary>
	[Serializable]
	public class WorkflowException : Exception
	{
		public WorkflowException(string message) : base(message)
		{
		}
	}
}
