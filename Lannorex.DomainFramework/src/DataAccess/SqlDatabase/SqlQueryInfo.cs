using System.Collections.Generic;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Текст SQL-запроса, его параметры и связанные свойства, требующие соединений.
    /// </summary>
    public class SqlQueryInfo
    {
        public string Query { get; set; }

        public IList<SqlParameterInfo> Parameters { get; set; }

        public RelatedPropertyCollection RelatedProperties { get; set; }
    }
}
