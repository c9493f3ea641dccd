namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Интерфейс описывает сервис-делегат для работы с <see cref="IEntityCommandParameter"/>
    /// </summary>
    public interface IEntityParameterCommand<TEntity> : IEntityCommand<TEntity>
        where TEntity : class, IEntityObject
    {
        /// <summary>
        /// Сформировать настройки для коллекции <see cref="IEntityCommandParameter"/>
        /// </summary>
        /// <param name="parameter"><see cref="IEntityCommandParameter"/> для настройки</param>
        void ConfigureCommand(IEntityCommandParameter parameter);
    }
}
