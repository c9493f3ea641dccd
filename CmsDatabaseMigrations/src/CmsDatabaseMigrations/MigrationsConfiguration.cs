/*
 * Reads the migration settings from the application configuration: the folder holding the up and
 * down scripts, the database connection string and the path of the migrations assembly.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web.Configuration;


namespace CmsDatabaseMigrations
{
	public static class MigrationsConfiguration
	{
		public static string PathToStoredProcedures
		{
			get
			{
				return ConfigurationManager.AppSettings["Migration::ProceduresPath"];
			}
		}
		
		public static string ConnectionString
		{
			get
			{
				var connName = ConfigurationManager.AppSettings["Migration::Connection"];
				if (string.IsNullOrEmpty(connName)) { throw new ConfigurationErrorsException("Please specify connection string name in AppSettings section with key 'Migration::Connection'"); }

				var conn = ConfigurationManager.ConnectionStrings[connName];

				// Falls back to one level of indirection: with Migration::Connection set to Main
				// and no connection string named Main, an app setting Main whose value is MainDb
				// selects the MainDb connection string.
				if (conn == null)
				{
					var connNameFromValue = ConfigurationManager.AppSettings[connName];

					if (!string.IsNullOrEmpty(connNameFromValue))
					{
						conn = ConfigurationManager.ConnectionStrings[connNameFromValue];
					}

					if (conn == null)
					{
						throw new ConfigurationErrorsException(string.Format("Please specify connection string with name '{0}'", connName));
					}
				}

				return conn.ConnectionString;
			}
		}

		public static string PathToMigrationsAssembly
		{
			get
			{
				// Only a missing setting brings in the default bin path under the application base
				// directory; an empty value is returned as it is.
				return ConfigurationManager.AppSettings["Migration::AssemblyPath"] ?? Path.Combine( AppDomain.CurrentDomain.BaseDirectory,  "bin", "CmsDatabaseMigrations.dll");
			}
		}
	}
}
