/*
 * Maps CmsEntityMetaField rows and builds parameters for stored procedures. MapTo sends calls for
 * cms_sp_CreateEntityProperty that have a non-null parameter to a hand-written builder registered
 * in the static constructor, and sends every other call to the base mapping. MapFrom ignores the
 * procedure name and reads the same fixed set of columns for every row.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    /// <summary>
    /// Класс мапера для CmsEntityMetaField
    /// </summary>
    class CmsEntityPropertyDataMapper : BaseSqlEntityDataMapper<CmsEntityMetaField, Int32>
    {
        #region Private static fields

        private static BaseSqlEntityDataMapper<CmsEntityMetaField, int> _based =
            new BaseSqlEntityDataMapper<CmsEntityMetaField, int>();

        /// <summary>
        /// Keyed by stored procedure name; filled once by the static constructor and shared by all
        /// instances.
        /// </summary>
        private static Dictionary<string, Func<object, IList<SqlParameter>>> _mappersTo =
            new Dictionary<string, Func<object, IList<SqlParameter>>>();

        #endregion

        static CmsEntityPropertyDataMapper()
        {
            _mappersTo.Add("cms_sp_CreateEntityProperty", CreateMapperForEntityPropertyCreate);
        }

        public CmsEntityPropertyDataMapper() : base(new string[] { "EntityMetaFieldLinkId" })
        {
        }

        public override IList<SqlParameter> MapTo(string sp, object parameter, Boolean isForCreate)
        {
            Guard.ArgumentNotEmpty(sp, "sp");

            // A null parameter falls back to the base mapping even when the procedure name is
            // registered.
            return _mappersTo.ContainsKey(sp) && parameter != null
                ? _mappersTo[sp].Invoke(parameter)
                : base.MapTo(sp, parameter, isForCreate);
        }

        public override CmsEntityMetaField MapFrom(string sp, SqlDataReader reader)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(reader, "reader");

            var mappingEntity = new CmsEntityMetaField();

            mappingEntity.Id = reader.GetInt32(reader.GetOrdinal("EntityMetaFieldId"));
            // A null link column becomes 0, so a field with no link is reported with link id 0.
            mappingEntity.EntityMetaFieldLinkId = !(reader.IsDBNull(reader.GetOrdinal("EntityMetaFieldLinkId")))
                                                      ? reader.GetInt32(reader.GetOrdinal("EntityMetaFieldLinkId"))
                                                      : 0;
            mappingEntity.MetaFieldName = reader.GetString(reader.GetOrdinal("MetaFieldName"));
            // The description is the only other nullable column handled here; a database null maps
            // to null rather than to an empty string.
            mappingEntity.MetaFieldDescription =
                !(reader.IsDBNull(reader.GetOrdinal("MetaFieldDescription")))
                    ? reader.GetString(reader.GetOrdinal("MetaFieldDescription"))
                    : null;
            mappingEntity.IsSystem = reader.GetBoolean(reader.GetOrdinal("IsSystem"));
            mappingEntity.MetaFieldType = reader.GetString(reader.GetOrdinal("MetaFieldType"));

            return mappingEntity;
        }

        #region Private static methods

        /// <summary>
        /// Маппинг параметров для создания EntityProperty
        /// </summary>
        /// <param name="parameter">Параметр</param>
        /// <returns>Параметры для процедуры</returns>
        private static IList<SqlParameter> CreateMapperForEntityPropertyCreate(object parameter)
        {
            // Starts empty and is returned as is when the parameter is not a
            // CmsEntityPropertyCreateCommandParameter, so a parameter of the wrong type yields no
            // parameters rather than an error.
            var parameters = new List<SqlParameter>();

            var createParameter = parameter as CmsEntityPropertyCreateCommandParameter;
            if (createParameter != null)
            {
                parameters.Add(new SqlParameter("MetaFieldName", createParameter.MetaFieldName));
                parameters.Add(new SqlParameter("MetaFieldType", createParameter.MetaFieldType));
                // The command's EntityType value is sent under the name EntityTypeParameter; all
                // three parameter names are written without an @ prefix.
                parameters.Add(new SqlParameter("EntityTypeParameter", createParameter.EntityType));
            }

            return parameters;
        }

        #endregion
    }
}
