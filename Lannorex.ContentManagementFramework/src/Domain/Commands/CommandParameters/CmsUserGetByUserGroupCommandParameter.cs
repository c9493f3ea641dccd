/*
 * Bundles the parameters for an entity command filtered by an optional user-group id, together
 * with an entity id and optional site and site-group ids. The site category is computed on read
 * rather than stored.
 */
using System.Runtime.InteropServices;

using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;
namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters {

[ComVisible(false)]
public class CmsUserGetByUserGroupCommandParameter : ISiteAwareEntityObject, IEntityCommandParameter
{
	#region Публичные методы и операторы
	/// <summary>
	/// UserGroupId is nullable, so a missing group id stays distinct from zero.
	/// </summary>
	[ComVisible(false)]

	public int? UserGroupId
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	[ComVisible(false)]

	public int Id
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	[ComVisible(false)]

	public int? SiteId
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	[ComVisible(false)]

	public int? SiteGroupId
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}
	#endregion

	#region Реализация интерфейсов

	/// <summary>
	/// SiteCategory is computed by GetCategory on every read and has no setter, so it cannot be
	/// assigned directly.
	/// </summary>
	[ComVisible(false)]
	public SiteAwareCategory SiteCategory
	{
		[ComVisible(false)]
		get
		{
			return this.GetCategory();
		}
	}



	#endregion
}
}
