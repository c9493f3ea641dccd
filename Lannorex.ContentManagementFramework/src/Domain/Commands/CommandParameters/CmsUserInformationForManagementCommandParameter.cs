/*
 * Bundles paging, sorting and site-scoping inputs for an entity command. These are a page number
 * and page size, a sort field and direction held as free strings, an entity id, and optional site
 * and site-group ids. The site category is computed on read.
 */
using System.Runtime.InteropServices;

using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;
namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters {

[ComVisible(false)]
public class CmsUserInformationForManagementCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject
{
	#region Публичные методы и операторы
	/// <summary>
	/// Neither CurrentPage nor PageCapacity is range-checked here, so zero or negative values pass
	/// through unchanged.
	/// </summary>
	[ComVisible(false)]

	public int CurrentPage
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	[ComVisible(false)]

	public int PageCapacity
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

	public int? SiteGroupId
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

	/// <summary>
	/// SortField and SortDirection are unvalidated strings, and any value, including null, is
	/// stored as given.
	/// </summary>
	[ComVisible(false)]

	public string SortField
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	[ComVisible(false)]

	public string SortDirection
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	#endregion


	#region Реализация интерфейсов
	/// <summary>
	/// SiteCategory is computed by GetCategory on every read and has no setter.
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
