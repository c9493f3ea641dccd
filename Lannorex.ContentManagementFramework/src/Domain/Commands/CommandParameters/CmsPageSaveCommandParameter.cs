/*
 * Wraps a page entity so that a save command can take it as its parameter.
 */
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Saves a page.
	/// </summary>
	public class CmsPageSaveCommandParameter : IEntityCommandParameter
	{
		public CmsPage Page { get; set; }
	}
}
