using System.Linq;

namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Команда над сущностями, выполняемая слоем доступа к данным.
    /// </summary>
    public interface IEntityCommand<TEntity>
        where TEntity : class, IEntityObject
    {
        /// <summary>
        /// Выполняет команду и возвращает найденные сущности.
        /// </summary>
        IQueryable<TEntity> Execute();

        /// <summary>
        /// Выполняет команду и возвращает одну сущность.
        /// </summary>
        TEntity ExecuteOne();
    }
}
