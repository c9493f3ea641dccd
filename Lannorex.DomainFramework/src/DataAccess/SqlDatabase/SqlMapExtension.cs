/*
 * Fluent helpers add a property name to one of two exclusion lists on a SqlMap. Each creates its
 * list on first use and returns the same map, so calls can be chained.
 */
using System;
using System.Collections.Generic;
using Lannorex.DomainFramework.Common;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    public static class SqlMapExtension
    {
        public static SqlMap<T> WithIgnoreTo<T>(this SqlMap<T> sqlMap, string propertyName) where T : class, new()
        {
            Guard.ArgumentNotNull(sqlMap, "sqlMap");
            Guard.ArgumentNotEmpty(propertyName, "propertyName");

            // A null list is created here, so a map built without exclusions needs no setup before
            // the first call.
            if (sqlMap.IgnoreToProperties == null)
            {
                sqlMap.IgnoreToProperties = new List<string>();
            }

            IList<string> ignoreProperties = sqlMap.IgnoreToProperties;

            // Duplicates are skipped, so calling WithIgnoreTo twice with the same name leaves a
            // single entry.
            if (!ignoreProperties.Contains(propertyName))
            {
                ignoreProperties.Add(propertyName);
            }

            return sqlMap;
        }

        public static SqlMap<T> WithIgnoreFrom<T>(this SqlMap<T> sqlMap, string propertyName) where T : class, new()
        {
            Guard.ArgumentNotNull(sqlMap, "sqlMap");
            Guard.ArgumentNotEmpty(propertyName, "propertyName");

            if (sqlMap.IgnoreFromProperties == null)
            {
                sqlMap.IgnoreFromProperties = new List<string>();
            }

            IList<string> ignoreProperties = sqlMap.IgnoreFromProperties;

            // This is the same duplicate check as the To variant, applied to the From list.
            if (!ignoreProperties.Contains(propertyName))
            {
                ignoreProperties.Add(propertyName);
            }

            return sqlMap;
        }
    }
}
