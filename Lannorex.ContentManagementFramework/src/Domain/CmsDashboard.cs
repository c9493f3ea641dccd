/*
 * Describes a dashboard as a tracked entity with a name, a description, two URLs and an integer
 * width, all plain auto-properties with no checks. It also carries a fixed type tag.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Domain {

[Serializable]
[ComVisible(false)]
public class CmsDashboard : CmsTrackingEntityObject
{
	#region Публичные свойства
	[ComVisible(false)]

	public string DashboardName
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	[ComVisible(false)]

	public string Description
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	[ComVisible(false)]

	public string LoadUrl
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	[ComVisible(false)]

	public string AdminUrl
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	/// <summary>
	/// Width has no range check here, so zero or negative values are stored as given.
	/// </summary>
	[ComVisible(false)]

	public int Width
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	#endregion

	#region Реализация интерфейсов
	/// <summary>
	/// Overrides the base member to return the constant "Dashboard" for every instance, which tags
	/// records of this type.
	/// </summary>
	[ComVisible(false)]
	public override string TypeParameter
	{
		[ComVisible(false)]
		get
		{
			return "Dashboard";
		}
	}



	#endregion

}
}
