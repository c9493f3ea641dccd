/*
 * Pairs a procedure parameter name with a list of SqlColumn entries.
 */
using System.Collections.Generic;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    public class SqlProcedureParameter
    {
        #region Основное

        #region Свойства

        public string Name { get; set; }

        /// <summary>
        /// Set only in the constructor, so the list starts empty and callers add columns to it
        /// instead of replacing it.
        /// </summary>
        public List<SqlColumn> Columns { get; private set; }

        public SqlProcedureParameter(string name)
        {
            Name = name;
            Columns = new List<SqlColumn>();
        }

        #endregion

        #endregion
    }
}
