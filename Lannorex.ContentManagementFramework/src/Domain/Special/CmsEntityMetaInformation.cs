/*
 * Serializable entity, built on Int32EntityObject, that holds meta fields, meta field links and
 * meta values. Metas is created lazily and is never returned as null, and AllMetas joins it with
 * DefaultMetas. Because the metas list is NonSerialized, binary serialization keeps both field
 * lists but drops the values, which the getter then replaces with an empty list.
 */
namespace Lannorex.ContentManagementFramework.Domain.Special
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;

    using Lannorex.DomainFramework.Domain;

    #endregion

    /// <summary>
    /// Информация о мета-данных сущности
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class CmsEntityMetaInformation : Int32EntityObject
    {
        /// <summary>
        /// Информация о значениях
        /// </summary>
        [NonSerialized]
        private IList<CmsEntityMeta> _metas;

        /// <summary>
        /// Information about meta-fields
        /// </summary>
        private IList<CmsEntityMetaField> metaFields;


        private IList<CmsEntityMetaFieldLink> metaFieldLinks;

        /// <summary>
        /// Gets or sets the meta fields.
        /// </summary>
        /// <value>
        /// The meta fields.
        /// </value>
        [ComVisible(false)]
        public IList<CmsEntityMetaField> MetaFields
        {
            [ComVisible(false)]
            get { return this.metaFields; }
            [ComVisible(false)]
            set { this.metaFields = value; }
        }

        [ComVisible(false)]
        public IList<CmsEntityMetaFieldLink> MetaFieldLinks
        {
            [ComVisible(false)]
            get { return this.metaFieldLinks; }
            [ComVisible(false)]
            set { this.metaFieldLinks = value; }
        }

        [ComVisible(false)]
        public IList<CmsEntityMeta> Metas
        {
            [ComVisible(false)]
            get
            {
                // Lazy creation lets callers add to Metas without a null check, including after
                // deserialization has left the field empty.
                if (this._metas == null)
                {
                    this._metas = new List<CmsEntityMeta>();
                }

                return this._metas;
            }
            [ComVisible(false)]
            set
            {
                // Assigning null is ignored and the current list is kept, so the getter's non-null
                // guarantee holds.
                if (value != null)
                {
                    this._metas = value;
                }
            }
        }

        [ComVisible(false)]
        public IEnumerable<CmsEntityMeta> DefaultMetas
        {
            // A new empty list is built on every read, so AllMetas yields exactly the items of
            // Metas.
            [ComVisible(false)]
            get { return new List<CmsEntityMeta>(); }
        }

        [ComVisible(false)]
        public IEnumerable<CmsEntityMeta> AllMetas
        {
            // Concat is deferred: Metas is read now, but its items are enumerated only when the
            // result is iterated, so items added in between still appear.
            [ComVisible(false)]
            get { return (this.Metas ?? new List<CmsEntityMeta>()).Concat(this.DefaultMetas); }
        }

        [ComVisible(false)]
        public override string TypeParameter
        {
            [ComVisible(false)]
            get { return "CmsEntityMetaInformation"; }
        }
    }
}
