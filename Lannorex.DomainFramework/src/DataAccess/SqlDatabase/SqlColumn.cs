namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Колонка таблицы и свойство сущности, на которое она отображается.
    /// </summary>
    public class SqlColumn
    {
        public string SqlColumnName { get; set; }

        /// <summary>
        /// Имя свойства сущности; пустое - свойство называется как колонка.
        /// </summary>
        public string EntityPropertyName { get; set; }

        public bool IsPrimaryKey { get; set; }

        public bool IsIdentity { get; set; }

        /// <summary>
        /// Имя свойства сущности, а без него - имя колонки.
        /// </summary>
        public string EffectiveName
        {
            get { return string.IsNullOrEmpty(EntityPropertyName) ? SqlColumnName : EntityPropertyName; }
        }
    }
}
