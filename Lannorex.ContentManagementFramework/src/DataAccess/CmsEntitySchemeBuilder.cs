using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.DataAccess
{
    /// <summary>
    /// Строитель описания полей для сущностей CMS.
    /// </summary>
    public class CmsEntitySchemeBuilder : DefaultSqlSchemeBuilderForSuccessor
    {
        /// <summary>
        /// Получает список описаний полей сущности, свойства которой представляет тип.
        /// </summary>
        /// <param name="type">Тип сущности.</param>
        /// <param name="connection">Соединение с источником данных.</param>
        /// <returns>Список описаний полей сущности.</returns>
        public override IList<SqlColumn> GetColumns(Type type, SqlConnection connection)
        {
            // Only content items are described. Every other type gets null.
            if (typeof(IContentItem).IsAssignableFrom(type))
            {
                IList<SqlColumn> cols = new MsSqlSchemaBuilder().GetColumns(type, connection);
                // The view exposes ContentId as Id. Marking that column as the key maps it to the
                // entity's Id.
                SqlColumn col = cols.FirstOrDefault(p => p.SqlColumnName == "Id");

                if (col != null)
                {
                    col.EntityPropertyName = "Id";
                    col.IsPrimaryKey = true;
                }

                // If no Id column is found, the columns are returned unchanged with no key.
                return cols;
            }

            return null;
        }
    }
}
