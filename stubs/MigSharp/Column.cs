// Stand-in for MigSharp (not served here), written from the calls in 001: drop or rename an existing column.
using System.Data;

namespace MigSharp
{
    public class Column
    {
        private readonly Database db;
        private readonly string table;
        private readonly string name;

        internal Column(Database db, string table, string name)
        {
            this.db = db;
            this.table = table;
            this.name = name;
        }

        public void Drop()
        {
            db.Commands.Add(c => c.CommandText = string.Format("ALTER TABLE {0} DROP COLUMN {1}", Database.Quote(table), Database.Quote(name)));
        }

        public void Rename(string newName)
        {
            db.Commands.Add(c =>
            {
                c.CommandText = "sp_rename";
                c.CommandType = CommandType.StoredProcedure;
                c.Parameters.Add("@objname", SqlDbType.NVarChar, 776).Value = table + "." + name;
                c.Parameters.Add("@newname", SqlDbType.NVarChar, 128).Value = newName;
                c.Parameters.Add("@objtype", SqlDbType.VarChar, 13).Value = "COLUMN";
            });
        }
    }
}
