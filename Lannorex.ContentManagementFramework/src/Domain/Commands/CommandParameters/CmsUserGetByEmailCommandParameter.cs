using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the user with an e-mail address within a site scope.
	/// </summary>
	public class CmsUserGetByEmailCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject
	{
		public string Email { get; set; }

		public int Id { get; set; }

		public int? SiteId { get; set; }

		public int? SiteGroupId { get; set; }

		/// <summary>
		/// Computed from SiteId and SiteGroupId on every read.
		/// </summary>
		public SiteAwareCategory SiteCategory
		{
			get { return this.GetCategory(); }
		}
	}
}
