/*
 * Executes a SQL script file as a migration. Up reads the named file from the up subfolder of the
 * configured scripts path and Down reads it from the down subfolder. Each batch is executed in
 * file order, and subclasses supply only the file name.
 */
using System.Collections.Generic;
using System.IO;
using MigSharp;
using System;
using System.Text.RegularExpressions;

namespace CmsDatabaseMigrations.Migrations
{
	public abstract class StoredProcedureMigration : IReversibleMigration
	{
		protected abstract string SpFileName { get; }

        public virtual void Up(IDatabase db)
        {
            foreach (var query in GetQueryFromFile("up", SpFileName))
            {
                db.Execute(query);
            }
        }

        public virtual void Down(IDatabase db)
        {
            foreach (var query in GetQueryFromFile("down", SpFileName))
            {
                db.Execute(query);
            }
        }

        /// <summary>
        /// Matches the shortest text before whitespace followed by the word GO in any case. Text
        /// after the last GO is never returned, so every batch must end with one.
        /// </summary>
        private readonly Regex split = new Regex(@"(.*?)\s+go\b", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

        private IEnumerable<string> GetQueryFromFile(string subFolder, string fileName)
        {
            var queries = MigrationsConfiguration.PathToStoredProcedures;
            var queryFilePath = Path.Combine(queries, subFolder);
            queryFilePath = Path.Combine(queryFilePath, fileName);

            if (!File.Exists(queryFilePath))
            {
                throw new ArgumentOutOfRangeException("fileName", "File does not exist");
            }

            string sql = File.ReadAllText(queryFilePath);

            // Line breaks are swapped for a marker so each batch lives on one line and the lazy
            // match can span the whole original file. Bare "\n" endings are swapped as well.
            string preparedFile = sql.Replace("\r\n", " *line_break* ").Replace("\n", " *line_break* ");

            while (split.IsMatch(preparedFile))
            {
                var strToYield = split.Match(preparedFile).Groups[1].Value.Replace("*line_break*", "\r\n");
                yield return strToYield;
                // Removing only the first match starts the next pass at the following batch; for a
                // file holding A, GO, B, GO this yields A and then B.
                preparedFile = split.Replace(preparedFile, "", 1);
            }
        }
	}
}
