using System;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime.ContentModuleModels
{
    /// <summary>
    /// A join of a source with another content type (TypeId) or entity type (Type name), on
    /// PrimaryKey of the joined items = ForeignKey of the source; Select lists the joined fields,
    /// comma separated.
    /// </summary>
    [Serializable]
    public class ContentModuleJoin
    {
        public int? TypeId { get; set; }

        public string Type { get; set; }

        public string PrimaryKey { get; set; }

        public string ForeignKey { get; set; }

        public string Select { get; set; }
    }
}
