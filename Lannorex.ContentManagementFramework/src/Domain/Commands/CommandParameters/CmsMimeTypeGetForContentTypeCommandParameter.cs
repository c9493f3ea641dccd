using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the mime type of a content type such as "image/png".
	/// </summary>
	public class CmsMimeTypeGetForContentTypeCommandParameter : IEntityCommandParameter
	{
		public string ContentType { get; set; }
	}
}
