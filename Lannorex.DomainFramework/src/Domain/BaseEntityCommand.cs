using System;
using System.Linq;

namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Базовая команда без параметра. Доменная команда задает имя и ключ кэша,
    /// команда слоя доступа к данным (наследник) выполняет ее.
    /// </summary>
    public abstract class BaseEntityCommand<TEntity> : IEntityCommand<TEntity>
        where TEntity : class, IEntityObject
    {
        /// <summary>
        /// Ключ кэширования результата команды.
        /// </summary>
        public abstract string CacheKey { get; }

        /// <summary>
        /// Имя команды.
        /// </summary>
        public abstract string CommandName { get; }

        /// <summary>
        /// Выполняет команду; команда без реализации в слое данных не выполняется.
        /// </summary>
        public virtual IQueryable<TEntity> Execute()
        {
            throw new NotSupportedException(string.Format("Command {0} has no data access implementation", CommandName));
        }

        /// <summary>
        /// Выполняет команду и возвращает первую найденную сущность.
        /// </summary>
        public virtual TEntity ExecuteOne()
        {
            var result = Execute();
            return result == null ? null : result.FirstOrDefault();
        }
    }
}
