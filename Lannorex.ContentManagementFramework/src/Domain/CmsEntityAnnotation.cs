using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Note placed on an entity (e.g. a page revision) at position X, Y, Z, with comments.
	/// </summary>
	[Serializable]
	public class CmsEntityAnnotation : CmsTrackingEntityObject
	{
		public virtual int EntityId { get; set; }

		public virtual string EntityTypeParameter { get; set; }

		public virtual string AnnotationText { get; set; }

		public virtual int X { get; set; }

		public virtual int Y { get; set; }

		public virtual int Z { get; set; }

		public virtual bool IsMinimized { get; set; }

		[XmlIgnore]
		[ScriptIgnore]
		public string UserCreatedBy { get; set; }

		/// <summary>
		/// Comments and user groups of the annotation, filled by the procedures that return them.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public IEnumerable<CmsEntityAnnotationComment> Comments { get; set; }

		[XmlIgnore]
		[ScriptIgnore]
		public IEnumerable<CmsUserGroup> UserGroups { get; set; }

		public override string TypeParameter
		{
			get { return "EntityAnnotation"; }
		}
	}
}
