using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Contents;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;
using System;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.DataAccess
{
    /// <summary>
    /// Конфигуратор таблиц и столбцов в базе данных для классов сущностей.
    /// </summary>
    public class CmsEntityNameMapper : DefaultEntityMappingConfiguratorForSuccessor
    {
        /// <summary>
        /// Определяет имя таблицы для сущности, которую представляет указанный тип.
        /// </summary>
        /// <param name="type">Тип сущности.</param>
        /// <returns>Имя таблицы.</returns>
        public override string GetEntityTableName(Type type)
        {
            // Each result is cached per type for the life of the process, including a null result.
            lock (cache)
            {
                if (cache.ContainsKey(type))
                    return cache[type];
            }

            // Content items map to the view generated for their content type, not to a table of
            // their own.
            if (typeof(IContentItem).IsAssignableFrom(type))
            {
                IContentEntityTypeMapper typeMapper = DependencyServiceLocator.Current.GetInstance<IContentEntityTypeMapper>();
                Dictionary<Type, int> entityData = typeMapper.Mappings;
                // Every content item type must have a content type id, otherwise this throws.
                if (!entityData.ContainsKey(type))
                    throw new ArgumentOutOfRangeException(
                        "type", string.Format(
                            "Type '{0}' is not mapped to any CMS content type. Please add mapping.", type.FullName));

                int contentTypeId = entityData[type];

                var schemeBuilder = DependencyServiceLocator.Current.GetInstance<IContentSchemeBuilder>();
                // With Sql2008ViewSchemeBuilder, content type 5 gives "cms_vw_Content5".
                var name = schemeBuilder.GetDataEntityName(contentTypeId);

                lock (cache)
                    cache[type] = name;

                return name;
            }

            string tableName = new DefaultEntityMappingConfigurator().GetEntityTableName(type);

            string resultName = tableName;
            // Only default names starting with "Cms" are mapped, so "CmsLongText" becomes
            // "LongText". Any other name yields null.
            if (tableName.StartsWith("Cms"))
                resultName = tableName.Substring(3);
            else
                resultName = null;

            lock (cache)
                cache[type] = resultName;

            return resultName;
        }

        /// <summary>
        /// Определяет имя столбца таблицы для сущности, которую представляет указанный тип, и связанного свойства.
        /// </summary>
        /// <param name="type">Тип сущности.</param>
        /// <param name="property">Наименование свойства.</param>
        /// <returns>Имя столбца.</returns>
        public override string GetRelatedPropertyColumnName(Type type, string property)
        {
            // это строка для того чтобы не писать своих конфигураторов для системных типов типа Lannorex.ContentManagementFramework.Domain.CmsLongText и тд..
            if (typeof(ITrackingEntityObject).IsAssignableFrom(type) && property == "CreatedByUser")
            {
                // Tracking entities keep the user reference in column CreatedBy, not in a column
                // named after the property.
                return "CreatedBy";
            }
            else
                if (typeof(ITrackingEntityObject).IsAssignableFrom(type) && property == "LastUpdatedByUser")
                {
                    return "LastUpdatedBy";
                }
            // Every other property gets null.
            return null;
        }

        protected static Dictionary<Type, string> cache = new Dictionary<Type, string>();
    }

}
