namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Сборка построителей схемы данных
    /// </summary>
    public interface ISqlSchemaBuilderChain : ISqlSchemaBuilder
    {
        /// <summary>
        /// Добавление построителей в список
        /// </summary>
        void Add(ISqlSchemaBuilder builder);

        /// <summary>
        /// Добавление построителей в список в начало списка
        /// </summary>    
        void AddDefault(ISqlSchemaBuilder sqlSchemaBuilder);
    }
}
