using System;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Marks the operations CmsContentQueryable collects from this assembly.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class CmsQueryableOperationAttribute : Attribute
	{
	}
}
