// Stand-in for MigSharp (not served here), written from the calls in 001: column changes of one table.
using System.Data;

namespace MigSharp
{
    public class Table
    {
        private readonly Database db;
        private readonly string name;

        internal Table(Database db, string name)
        {
            this.db = db;
            this.name = name;
        }

        public NamedCollection<Column> Columns
        {
            get { return new NamedCollection<Column>(c => new Column(db, name, c)); }
        }

        public NewColumn AddNullableColumn(string columnName, DbType type)
        {
            return Add(new NewColumn(name, columnName, type, true));
        }

        public NewColumn AddNotNullableColumn(string columnName, DbType type)
        {
            return Add(new NewColumn(name, columnName, type, false));
        }

        private NewColumn Add(NewColumn column)
        {
            db.Commands.Add(column.Build);
            return column;
        }
    }
}
