/*
 * A string-keyed dictionary of column values that can report whether a named entry holds a
 * database null.
 */
using System;
using System.Collections.Generic;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    class SqlDictionary : Dictionary<string, object>
    {

        public SqlDictionary(IDictionary<string, object> dictionary)
            : base(dictionary)
        {
        }

        public SqlDictionary() : base()
        {
        }

        public bool IsDbNull(string name)
        {
            // The indexer throws KeyNotFoundException for a name that is not present.
            return Convert.IsDBNull(this[name]);
        }
    }
}
