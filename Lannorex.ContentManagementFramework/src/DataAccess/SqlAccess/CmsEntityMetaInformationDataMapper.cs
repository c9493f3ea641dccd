/*
 * Assembles one CmsEntityMetaInformation from a stored procedure that returns three result sets.
 * It is called once per row with the same accumulating entity and the zero-based index of the
 * current result set. Set 0 adds meta field descriptions, set 1 adds field links and attaches each
 * one to its field by EntityMetaFieldId, and set 2 adds meta values and attaches each one to its
 * link by EntityMetaFieldLinkId. The sets must arrive in that order, because each lookup searches
 * only what earlier calls have already collected. A link whose field id was not read gets a null
 * EntityMetaField.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess
{
    class CmsEntityMetaInformationDataMapper : BaseSqlEntityDataMapper<CmsEntityMetaInformation, Int32>
    {
        #region Override methods

        /// <summary>
        /// Returns the entity it was given, or a new one on the first call, so the caller must pass
        /// the returned value back as stepEntity for the next row to keep accumulating.
        /// </summary>
        public override CmsEntityMetaInformation MapFromMulti(string sp, SqlDataReader reader, CmsEntityMetaInformation stepEntity, int index)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(reader, "reader");

            if (stepEntity == null)
                stepEntity = new CmsEntityMetaInformation();

            //Описание метаполей такого типа 
            if (index == 0)
            {
                // Nullable text columns are checked with IsDBNull and become null. The other
                // columns are read directly, so a database null in any of them makes the typed
                // getter throw.
                var metaField = new CmsEntityMetaField()
                    {
                        Id = reader.GetInt32(reader.GetOrdinal("EntityMetaFieldId")),
                        MetaFieldName = reader.GetString(reader.GetOrdinal("MetaFieldName")),
                        MetaFieldDescription = (reader.IsDBNull(reader.GetOrdinal("MetaFieldDescription")))
                                                   ? null
                                                   : reader.GetString(reader.GetOrdinal("MetaFieldDescription")),
                        MetaFieldType = reader.GetString(reader.GetOrdinal("MetaFieldType")),
                        IsSystem = reader.GetBoolean(reader.GetOrdinal("IsSystem"))
                    };

                // The first row stores a one-element array. Each later row concatenates onto the
                // existing list and materializes a new List, so after three rows MetaFields holds
                // three items in the order they were read.
                stepEntity.MetaFields = stepEntity.MetaFields == null
                                      ? (IList<CmsEntityMetaField>)new[] { metaField }
                                      : stepEntity.MetaFields.Concat(new[] { metaField }).ToList();
            }
            //Связи к пространству имен
            else if (index == 1)
            {
                // Read once and reused both as the link's own field id and as the key for finding
                // the meta field already read from result set 0.
                var metaFieldId = reader.GetInt32(reader.GetOrdinal("EntityMetaFieldId"));

                var linkField = new CmsEntityMetaFieldLink()
                    {
                        Id = reader.GetInt32(reader.GetOrdinal("EntityMetaFieldLinkId")),
                        EntityMetaFieldId = metaFieldId,
                        EntityTypeParameter = reader.GetString(reader.GetOrdinal("EntityTypeParameter")),
                        DisplayLabel = (reader.IsDBNull(reader.GetOrdinal("DisplayLabel")))
                                           ? null
                                           : reader.GetString(reader.GetOrdinal("DisplayLabel")),
                        IsAllowMultipleValues = reader.GetBoolean(reader.GetOrdinal("IsAllowMultipleValues")),

                        MetaFieldValues = (reader.IsDBNull(reader.GetOrdinal("MetaFieldValues")))
                                              ? null
                                              : reader.GetString(reader.GetOrdinal("MetaFieldValues")),
                        DefaultValue = (reader.IsDBNull(reader.GetOrdinal("DefaultValue")))
                                           ? null
                                           : reader.GetString(reader.GetOrdinal("DefaultValue")),
                        EditorName = (reader.IsDBNull(reader.GetOrdinal("EditorName")))
                                                          ? null
                                                          : reader.GetString(reader.GetOrdinal("EditorName")),
                        IsRequired = reader.GetBoolean(reader.GetOrdinal("IsRequired")),
                        MetaFieldOrder = reader.GetInt32(reader.GetOrdinal("MetaFieldOrder")),
                        EntityMetaField = stepEntity.MetaFields.FirstOrDefault(p => p.Id == metaFieldId)
                    };

                // Appends in read order in the same way as MetaFields does.
                stepEntity.MetaFieldLinks = stepEntity.MetaFieldLinks == null
                                        ? (IList<CmsEntityMetaFieldLink>)new[] { linkField }
                                        : stepEntity.MetaFieldLinks.Concat(new[] { linkField }).ToList();
            }
            else if (index == 2)
            {
                // Key for attaching this value to a link read from result set 1; a link id that
                // was not read leaves EntityMetaFieldLink null.
                var metaFieldLinkId = reader.GetInt32(reader.GetOrdinal("EntityMetaFieldLinkId"));

                var metaValue = new CmsEntityMeta()
                    {
                        Id = reader.GetInt32(reader.GetOrdinal("EntityMetaId")),
                        EntityMetaFieldLinkId = metaFieldLinkId,
                        EntityId = reader.GetInt32(reader.GetOrdinal("EntityId")),
                        EntityMetaValue = reader.GetString(reader.GetOrdinal("EntityMetaValue")),
                        EntityMetaFieldLink = stepEntity.MetaFieldLinks.FirstOrDefault(p => p.Id == metaFieldLinkId)
                    };

                stepEntity.Metas = stepEntity.Metas == null
                                       ? (IList<CmsEntityMeta>)new[] { metaValue }
                                       : stepEntity.Metas.Concat(new[] { metaValue }).ToList();
            }
            else
            {
                // Any index other than 0, 1 or 2, including a negative one, stops mapping with an
                // exception that names the procedure.
                throw new InvalidOperationException(string.Format("Stored procedure {0} can't return more than {1} result", sp, index));
            }

            return stepEntity;
        }

        #endregion
    }
}
