namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Сборка конфигураторов отображения таблиц источника данных
    /// </summary>
    public interface IEntityMappingConfiguratorChain : IEntityMappingConfigurator
    {
        /// <summary>
        /// Добавляет конфигуратор 
        /// </summary>
        void Add(IEntityMappingConfigurator configurator);

        /// <summary>
        /// Добавляет конфигуратор в начало списка
        /// </summary>
        void AddDefault(IEntityMappingConfigurator configurator);
    }
}
