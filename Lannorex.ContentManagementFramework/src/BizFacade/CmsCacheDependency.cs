/*
 * Declares which CMS entity types each cached type depends on. Init builds one CacheConfigurator
 * per cached type and chains DependsOn calls on it, and each call registers one type dependency
 * through a static CacheFacade.
 */
using System;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.CacheService;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.BizFacade
{
    public class CmsCacheDependency
    {
        /// <summary>
        /// Настройка авторматических кэширования данных фреймворка.
        /// </summary>
        public static void Init()
        {
            new CacheConfigurator<CmsPage, int>().
                DependsOn<CmsTemplate, int>().
                DependsOn<CmsPageControl, int>().
                DependsOn<CmsContent, int>();
            new CacheConfigurator<CmsUser, int>().
                DependsOn<CmsUserGroup, int>();
            new CacheConfigurator<CmsUserInformation, int>().
                DependsOn<CmsUser, int>();
        }
    }

    internal class CacheConfigurator<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// This field is static in a generic class, so each closed CacheConfigurator type gets its
        /// own CacheFacade instance, created on first use of that type.
        /// </summary>
        private static CacheFacade cacheFacade = new CacheFacade();

        public CacheConfigurator<TEntity, TKey> DependsOn<TDependentEntity, TDependentKey>()
            where TDependentEntity : class, IEntityObject<TDependentKey>, new()
            where TDependentKey : IComparable<TDependentKey>, IEquatable<TDependentKey>
        {            
            cacheFacade.RegisterTypeDependency<
                TEntity,
                TKey,
                TDependentEntity,
                TDependentKey>();
            // Returning this lets Init chain several DependsOn calls on one configurator.
            return this;
        }
    }
}
