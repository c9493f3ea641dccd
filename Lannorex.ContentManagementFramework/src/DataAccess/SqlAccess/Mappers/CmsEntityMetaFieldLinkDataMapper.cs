using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    /// <summary>
    /// Класс мапера для EntityMetaField
    /// </summary>
    public class CmsEntityMetaFieldLinkDataMapper : BaseSqlEntityDataMapper<CmsEntityMetaFieldLink, Int32>
    {
        /// <summary>
        /// Словарь методов, которые позволяют воспользоваться специализированными маперами для специальных соединений EntityMetaFields, например, по принадлежности к EntityType
        /// </summary>
        private Dictionary<string, Func<CmsEntityMetaFieldLink, SqlDataReader, CmsEntityMetaFieldLink>> specialMapsFrom =
            new Dictionary<string, Func<CmsEntityMetaFieldLink, SqlDataReader, CmsEntityMetaFieldLink>>
                ()
                    {
                        {"cms_sp_EntityMetaFieldLinkSelectForType", MapForEntityType}, 
                        {"cms_sp_EntityMetaFieldLinkSelectOne", MapForEntityType}, 
                    };

        /// <summary>
        /// The names passed to the base constructor are members the base mapper leaves out of its
        /// generic mapping; EntityMetaField is filled separately by MapForEntityType.
        /// </summary>
        public CmsEntityMetaFieldLinkDataMapper()
            : base(new string[] { "EntityMetaField", "IsLast" ,"IsFirst"})
        {
        }

        /// <summary>
        /// Выполняет маппинг из класса ридера ДО сущности объекта
        /// </summary>
        /// <param name="sp">Имя процедуры для выбора мапера</param>
        /// <param name="reader">Рзультат чтения из бд</param>
        /// <returns>Сущность EntityMetaField</returns>
        public override CmsEntityMetaFieldLink MapFrom(string sp, SqlDataReader reader)
        {
            // The base mapper fills the plain columns first, and the special mapper then adds the
            // nested EntityMetaField from the same reader row.
            var result = base.MapFrom(sp, reader);

            // Only the two listed procedures return the prefixed EntityMetaField_ columns; any
            // other procedure name gets the base result unchanged.
            return specialMapsFrom.ContainsKey(sp)
                ? specialMapsFrom[sp].Invoke(result, reader)
                : result;
        }

        /// <summary>
        /// Маппер сущности EntityMetaField К сущностм расширенной по набору данных для типа EntityType
        /// </summary>
        /// <param name="entity">Сущность EntityMetaField</param>
        /// <param name="reader">Рид летных</param>
        /// <returns></returns>
        private static CmsEntityMetaFieldLink MapForEntityType(CmsEntityMetaFieldLink entity, SqlDataReader reader)
        {
            // The entity is changed in place, so the base-mapped object and the returned object
            // are the same instance.
            var entityToReturn = entity;

            var mappingEntity = new CmsEntityMetaField();

            mappingEntity.Id = reader.GetInt32(reader.GetOrdinal("EntityMetaField_EntityMetaFieldId"));
            mappingEntity.MetaFieldName = reader.GetString(reader.GetOrdinal("EntityMetaField_MetaFieldName"));
            mappingEntity.MetaFieldType = reader.GetString(reader.GetOrdinal("EntityMetaField_MetaFieldType"));
            // Convert.ToString turns a DBNull description into an empty string rather than null,
            // unlike the other mappers, which keep null.
            mappingEntity.MetaFieldDescription = Convert.ToString(reader["EntityMetaField_MetaFieldDescription"]);
            mappingEntity.IsSystem = reader.GetBoolean(reader.GetOrdinal("EntityMetaField_IsSystem"));

            entityToReturn.EntityMetaField = mappingEntity;

            return entity;
        }
    }
}
