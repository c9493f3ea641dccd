namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Базовая команда с параметром <typeparamref name="TParam"/>.
    /// </summary>
    public abstract class BaseEntityParameterCommand<TEntity, TParam> : BaseEntityCommand<TEntity>, IEntityParameterCommand<TEntity>
        where TEntity : class, IEntityObject
        where TParam : class
    {
        /// <summary>
        /// Параметр, с которым выполняется команда.
        /// </summary>
        public TParam CommandParameter { get; set; }

        /// <summary>
        /// Задает параметр команды перед выполнением.
        /// </summary>
        public virtual void ConfigureCommand(TParam parameter)
        {
            CommandParameter = parameter;
        }

        void IEntityParameterCommand<TEntity>.ConfigureCommand(IEntityCommandParameter parameter)
        {
            ConfigureCommand((TParam)(object)parameter);
        }
    }
}
