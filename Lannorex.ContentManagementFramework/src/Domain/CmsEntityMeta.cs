/*
 * Stores one meta value for an entity, tied to a meta-field link that is loaded from storage on
 * demand by EntityMetaFieldLinkId and then cached. MetaFieldName and MetaFieldType are read
 * through that link, so reading them can trigger the lookup. Assigning EntityMetaFieldLink also
 * rewrites EntityMetaFieldLinkId, and it keeps or drops the cached link so that the id and the
 * cache stay consistent. GetEntityMetas queries stored metas by entity id and by the entity type
 * recorded on each meta's link.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Domain;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Data.SqlTypes;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Domain
{
    [Serializable]
    [ComVisibleAttribute(false)]
    public class CmsEntityMeta : Int32EntityObject
        {
            private string metaFieldName;
            private CmsEntityMetaFieldLink _entityMetaFieldLink;
            private bool isDefault;
            private int entityMetaFieldLinkId;
            private int entityId;
            private string entityMetaValue;

            [XmlIgnore]
            [ScriptIgnore]
            [ComVisibleAttribute(false)]
            public string MetaFieldName
            {
                [ComVisibleAttribute(false)]
                get
                {
                    // The name is taken from the link on first read and then kept, so a later
                    // change of link does not refresh it unless the internal setter is used.
                    return this.metaFieldName ??
                           (this.metaFieldName = this.EntityMetaFieldLink.EntityMetaField.MetaFieldName);
                }
                internal set { this.metaFieldName = value; }
            }

            [XmlIgnore]
            [ScriptIgnore]
            [ComVisibleAttribute(false)]
            public string MetaFieldType
            {
                [ComVisibleAttribute(false)]
                get
                {
                    // Not cached here: every read goes through the EntityMetaFieldLink getter.
                    return this.EntityMetaFieldLink.EntityMetaField.MetaFieldType;
                }
            }

            [ScriptIgnore]
            [XmlIgnore]
            [ComVisibleAttribute(false)]
            public bool IsDefault { [ComVisibleAttribute(false)] get => isDefault; [ComVisibleAttribute(false)] set => isDefault = value; }

            [ComVisibleAttribute(false)]
            public IList<CmsEntityMeta> GetEntityMetas(int entityId, string entityType)
        {
            // entityType must not be empty, but entityId is not checked here; an id of zero or
            // less skips the query and yields an empty list.
            Guard.ArgumentNotEmpty(entityType, "entityType");

            IEnumerable<CmsEntityMeta> enumerable = null;
            if (entityId > 0)
            {
                BusinessServiceFacade<CmsEntityMeta, int> bsf = new BusinessServiceFacade<CmsEntityMeta, int>();
                // Matches on the meta's own EntityId and on the type parameter held by its linked
                // meta field.
                enumerable = bsf.Find(p => p.EntityId == entityId && p.EntityMetaFieldLink.EntityTypeParameter == entityType);
            }

            // Always returns a materialized list, never null.
            return enumerable != null ? enumerable.ToList() : new List<CmsEntityMeta>();
        }

            [ComVisibleAttribute(false)]
            public virtual int EntityMetaFieldLinkId { [ComVisibleAttribute(false)] get => entityMetaFieldLinkId; [ComVisibleAttribute(false)] set => entityMetaFieldLinkId = value; }

            [ComVisibleAttribute(false)]
            public virtual int EntityId { [ComVisibleAttribute(false)] get => entityId; [ComVisibleAttribute(false)] set => entityId = value; }

            [ComVisibleAttribute(false)]
            public virtual string EntityMetaValue { [ComVisibleAttribute(false)] get => entityMetaValue; [ComVisibleAttribute(false)] set => entityMetaValue = value; }

            #region ChildEntities

            /// <summary>
            /// Ссылка на мета-атрибут
            /// </summary>
            [ScriptIgnore]
            [XmlIgnore]
            [ComVisibleAttribute(false)]
            public CmsEntityMetaFieldLink EntityMetaFieldLink
            {
                [ComVisibleAttribute(false)]
                get
                {
                    // Lazy load: the lookup runs only while the cache is empty, so a lookup that
                    // found nothing is retried on the next read.
                    if (this._entityMetaFieldLink == null)
                    {
                        var entityMetaFieldFacade = new BusinessServiceFacade<CmsEntityMetaFieldLink, int>();
                        if (entityMetaFieldFacade != null)
                            this._entityMetaFieldLink = entityMetaFieldFacade.FindOne(this.EntityMetaFieldLinkId);
                    }
                    return this._entityMetaFieldLink;
                }
                [ComVisibleAttribute(false)]
                set
                {
                    // The id is updated before the cache check below, so that check compares
                    // against the new id (0 when the value is null).
                    this.EntityMetaFieldLinkId = (value != null ? value.Id : 0);
                    // If a cached link has Id 5 and the new value has Id 5, the value replaces the
                    // cache. If the new value has Id 7, the cache is cleared and the next read
                    // loads id 7 from storage.
                    if (this._entityMetaFieldLink != null)
                    {
                        this._entityMetaFieldLink = (this._entityMetaFieldLink.Id == this.EntityMetaFieldLinkId
                                              ? value
                                              : null);
                    }
                    else
                    {
                        this._entityMetaFieldLink = value;
                    }
                }
            }

            #endregion

            /// <summary>
            /// Fixed type key for this entity.
            /// </summary>
            [ComVisibleAttribute(false)]
            public override string TypeParameter => "EntityMeta";
        }
}
