/*
 * A MEF export under the contract name "Metas", so importers of that contract can discover the
 * marked class, struct or enum as a meta field type provider.
 */
using System;
using System.ComponentModel.Composition;

namespace Lannorex.ContentManagementFramework.Administration.Controls
{
    /// <summary>
    /// Choose meta field type provider.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, AllowMultiple=false)]
    public class MetaFieldTypeAttribute : ExportAttribute
    {
        public MetaFieldTypeAttribute()
			: base("Metas")
        {
        }
    }
}
