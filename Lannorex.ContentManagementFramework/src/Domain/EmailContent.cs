/*
 * Represents an e-mail record keyed by a string id. It holds a category, sender, recipient,
 * subject and body text, all unvalidated strings, plus a fixed type tag.
 */
using System;
using System.Runtime.InteropServices;

using Lannorex.DomainFramework.Domain;
namespace Lannorex.ContentManagementFramework.Domain {

[Serializable]
[ComVisible(false)]
public class EmailContent : StringEntityObject
{
	#region Публичные свойства
	[ComVisible(false)]

	public string Category
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	[ComVisible(false)]

	public string From
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	/// <summary>
	/// To is a single string, and nothing here splits it or checks it for multiple addresses.
	/// </summary>
	[ComVisible(false)]

	public string To
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	[ComVisible(false)]

	public string Subject
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}

	/// <summary>
	/// Content holds the body exactly as given, with no encoding or format applied here.
	/// </summary>
	[ComVisible(false)]

	public string Content
	{
		[ComVisible(false)]

		get;
		[ComVisible(false)]

		set;
	}
	#endregion

	#region Реализация интерфейсов

	/// <summary>
	/// Returns the constant "EmailContent" for every instance.
	/// </summary>
	[ComVisible(false)]
	public override string TypeParameter
	{
		[ComVisible(false)]
		get
		{
			return "EmailContent";
		}
	}



	#endregion
}
}
