using System;
using System.Collections.Generic;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Конфигуратор отображения сущностей на таблицы источника данных
    /// </summary>
    public interface IEntityMappingConfigurator
    {
        /// <summary>
        /// Возвращает имя таблицы для типа сущности
        /// </summary>
        string GetEntityTableName(Type type);

        /// <summary>
        /// Возвращает псевдоним колонки для типа сущности
        /// </summary>
        string GetEntityColumnAlias(Type type, string column);

        /// <summary>
        /// Возвращает игнорируемые колонки для типа сущности
        /// </summary>
        IEnumerable<string> GetIgnoredColumns(Type type);

        /// <summary>
        /// Возвращает имя колонки для связанного свойства
        /// </summary>
        string GetRelatedPropertyColumnName(Type type, string property);
    }
}
