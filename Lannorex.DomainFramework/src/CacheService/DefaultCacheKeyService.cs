/*
 * Builds cache-key strings by joining one part per argument with underscores, plus fixed-format
 * keys for dependencies, dependency tags and add tags. KeyPart chooses how to render each part by
 * checking, in this order, for null, a Type, an entity, an expression, an object with a string
 * CacheKey property, and anything else. Linked dependencies produce an empty key list here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Ключи кэша по умолчанию: части ключа через "_". Сущность дает свой ключ (Id), тип - полное
    /// имя, команда - свой CacheKey, выражение - свой текст и значения захваченных переменных,
    /// прочее - строковое представление.
    /// </summary>
    public class DefaultCacheKeyService : ICacheKeyService
    {
        public string GenerateCacheKey(params object[] parameters)
        {
            // Example: GenerateCacheKey(typeof(string), 5, null) gives "System.String_5_", and a
            // null parameters array gives an empty string.
            return string.Join("_", (parameters ?? new object[0]).Select(KeyPart).ToArray());
        }

        public string GenerateDependencyCacheKey(IEntityObject entity)
        {
            // Uses the runtime type, so a subclass instance gets its own key.
            return string.Format(CultureInfo.InvariantCulture, "{0}_dependency", entity.GetType().FullName);
        }

        public string GenerateDependencyCacheKeyTag(string tag)
        {
            return string.Format(CultureInfo.InvariantCulture, "tag_{0}", tag);
        }

        public string GenerateAddCacheKyeTag(string cacheKey)
        {
            return string.Format(CultureInfo.InvariantCulture, "add_{0}", cacheKey);
        }

        public IList<string> GenerateCacheKeysForLinkedDependency<TEntity>(TEntity entity) where TEntity : class, IEntityObject
        {
            return new List<string>();
        }

        private static string KeyPart(object part)
        {
            if (part == null)
            {
                return string.Empty;
            }
            var type = part as Type;
            if (type != null)
            {
                return type.FullName;
            }
            if (part is IEntityObject)
            {
                // Id is read by reflection from the runtime type, so an entity with key 5 gives
                // "5".
                return Convert.ToString(part.GetType().GetProperty("Id").GetValue(part, null), CultureInfo.InvariantCulture);
            }
            var expression = part as Expression;
            if (expression != null)
            {
                // Expression text alone misses closure values: for p => p.Id == id with id 7, the
                // part is the expression text followed by [7].
                return expression + "[" + string.Join(",", CapturedValuesCollector.Collect(expression).Select(p => Convert.ToString(p, CultureInfo.InvariantCulture)).ToArray()) + "]";
            }
            var cacheKey = part.GetType().GetProperty("CacheKey");
            if (cacheKey != null && cacheKey.PropertyType == typeof(string))
            {
                // Prefixing the type's full name keeps objects of different types with equal
                // CacheKey values apart.
                return part.GetType().FullName + ":" + cacheKey.GetValue(part, null);
            }
            return Convert.ToString(part, CultureInfo.InvariantCulture);
        }
    }
}
