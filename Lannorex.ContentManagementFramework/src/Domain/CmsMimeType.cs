/*
 * Holds one MIME type record keyed by an integer id. It has a name, the content-type string and an
 * image flag, plus a fixed type tag.
 */
using System;
using System.Runtime.InteropServices;
using Lannorex.DomainFramework;
using Lannorex.DomainFramework.Domain;
namespace Lannorex.ContentManagementFramework.Domain {

[Serializable]
[ComVisible(false)]
public class CmsMimeType : Int32EntityObject
{
	#region Публичные свойства
	[ComVisible(false)]

	public virtual string MimeTypeName
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	[ComVisible(false)]

	public virtual string ContentType
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	/// <summary>
	/// IsImage is set separately from ContentType, and nothing here derives it from the
	/// content-type string, so the two values can disagree.
	/// </summary>
	[ComVisible(false)]

	public virtual bool IsImage
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	#endregion

	#region Реализация интерфейсов
	/// <summary>
	/// Returns the constant "MimeType" for every instance.
	/// </summary>
	[ComVisible(false)]
	public override string TypeParameter
	{
		[ComVisible(false)]
		get
		{
			return "MimeType";
		}
	}



	#endregion
}
}
