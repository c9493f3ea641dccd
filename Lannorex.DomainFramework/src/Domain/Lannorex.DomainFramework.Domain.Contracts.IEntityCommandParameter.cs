namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Параметр команды <see cref="IEntityParameterCommand{TEntity}"/>.
    /// </summary>
    public interface IEntityCommandParameter
    {
    }
}
