using System;
using System.Collections.Generic;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Отображение по умолчанию: таблица называется как тип, колонка - как свойство.
    /// </summary>
    public class DefaultEntityMappingConfigurator : IEntityMappingConfigurator
    {
        public string GetEntityTableName(Type type)
        {
            return type.Name;
        }

        public string GetEntityColumnAlias(Type type, string column)
        {
            return column;
        }

        public IEnumerable<string> GetIgnoredColumns(Type type)
        {
            return new string[0];
        }

        /// <summary>
        /// Без особого имени колонка связи строится как свойство + ключ связанной таблицы.
        /// </summary>
        public string GetRelatedPropertyColumnName(Type type, string property)
        {
            return null;
        }
    }
}
