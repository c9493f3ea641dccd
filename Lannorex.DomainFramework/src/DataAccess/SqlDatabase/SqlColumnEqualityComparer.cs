/*
 * Columns are equal when their column names match ignoring case and their effective names match
 * exactly. The hash upper-cases the column name so that equal columns always hash alike.
 */
using System;
using System.Collections.Generic;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Колонки равны, если совпадают имена колонки и свойства.
    /// </summary>
    internal class SqlColumnEqualityComparer : IEqualityComparer<SqlColumn>
    {
        public bool Equals(SqlColumn x, SqlColumn y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            // Example: columns "ID" and "Id" with no property names have effective names "ID" and
            // "Id", so they differ.
            return string.Equals(x.SqlColumnName, y.SqlColumnName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(x.EffectiveName, y.EffectiveName, StringComparison.Ordinal);
        }

        public int GetHashCode(SqlColumn obj)
        {
            return obj == null || obj.SqlColumnName == null ? 0 : obj.SqlColumnName.ToUpperInvariant().GetHashCode();
        }
    }
}
