namespace Lannorex.DomainFramework.DataAccess
{
    /// <summary>
    /// Сущность с признаком удаления; срез данных скрывает удаленные сущности.
    /// </summary>
    public interface IDeletableEntity
    {
        bool IsDeleted { get; }
    }
}
