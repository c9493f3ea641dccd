// Stand-in for MigSharp (not served here), written from the calls in 001: queues a migration's SQL commands.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace MigSharp
{
    internal class Database : IDatabase
    {
        /// <summary>
        /// Each entry fills in one command (text and parameters) that the batch then runs.
        /// </summary>
        internal readonly List<Action<SqlCommand>> Commands = new List<Action<SqlCommand>>();

        public NamedCollection<Table> Tables
        {
            get { return new NamedCollection<Table>(name => new Table(this, name)); }
        }

        public void Execute(string query)
        {
            Commands.Add(c => c.CommandText = query);
        }

        internal static string Quote(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
