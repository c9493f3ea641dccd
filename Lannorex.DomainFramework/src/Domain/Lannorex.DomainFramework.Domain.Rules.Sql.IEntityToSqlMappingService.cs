using System;

namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Сервис трансформации типов и имен сущностей в SQL-выражения 
    /// </summary>
    internal interface IEntityToSqlMappingService
    {
        /// <summary>
        /// Трансформация имени сущности в SQL-выражение 
        /// </summary>      
        string GetSqlNameByEntityName<T>(string entityName);

        /// <summary>
        /// Трансформация имени сущности в SQL-выражение 
        /// </summary>      
        string GetSqlNameByEntityName(Type type, string entityName);

        /// <summary>
        /// Трансформация имени сущности в SQL-выражение 
        /// </summary>
        string GetSqlNameByEntityName(Type type, string entityName, string alias);
    }
}
