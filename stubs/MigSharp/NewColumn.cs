// Stand-in for MigSharp (not served here), written from the calls in 001: ALTER TABLE ... ADD of one column.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace MigSharp
{
    public class NewColumn
    {
        private readonly string table;
        private readonly string name;
        private readonly DbType type;
        private readonly bool nullable;
        private int size;
        private object defaultValue;

        internal NewColumn(string table, string name, DbType type, bool nullable)
        {
            this.table = table;
            this.name = name;
            this.type = type;
            this.nullable = nullable;
        }

        public NewColumn OfSize(int size)
        {
            this.size = size;
            return this;
        }

        /// <summary>
        /// The default also fills the rows that exist when the column is added.
        /// </summary>
        public NewColumn HavingDefault(object value)
        {
            defaultValue = value;
            return this;
        }

        internal void Build(SqlCommand command)
        {
            // A DEFAULT must be a constant in DDL, so the value is written as a literal.
            var sql = string.Format("ALTER TABLE {0} ADD {1} {2} {3}", Database.Quote(table), Database.Quote(name), SqlType(), nullable ? "NULL" : "NOT NULL");
            if (defaultValue != null)
            {
                sql += string.Format(" CONSTRAINT {0} DEFAULT {1}", Database.Quote("DF_" + table + "_" + name), Literal(defaultValue));
            }
            command.CommandText = sql;
        }

        private string SqlType()
        {
            switch (type)
            {
                case DbType.String: return "nvarchar(" + (size > 0 ? size.ToString(CultureInfo.InvariantCulture) : "max") + ")";
                case DbType.Int32: return "int";
                case DbType.Boolean: return "bit";
                default: throw new NotSupportedException("Column type " + type + " is not supported.");
            }
        }

        private static string Literal(object value)
        {
            if (value is string) { return "N'" + ((string)value).Replace("'", "''") + "'"; }
            if (value is bool) { return (bool)value ? "1" : "0"; }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
