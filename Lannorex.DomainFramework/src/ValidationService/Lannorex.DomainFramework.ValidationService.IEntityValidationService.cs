using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.ValidationService
{
    /// <summary>
    /// Сервис проверки данных
    /// </summary>
    /// <typeparam name="TEntity">Тип сущности</typeparam>
    public interface IEntityValidationService<TEntity> where TEntity : class, IEntityObject
    {
        /// <summary>
        /// Проверка объекта сущности предметной области.
        /// </summary>
        /// <param name="entityObject">Проверяемый объект.</param>
        /// <param name="actionType">Тип действия над объектом. Создание/Изменение/Удаление</param>
        ValidationResult Validate(TEntity entityObject, ValidationActionType actionType);

        /// <summary>
        /// Добавление следующего сервиса проверки
        /// </summary>
        /// <param name="validator">Сервис проверки</param>
        void SetSuccessor(IEntityValidationService<TEntity> validator);
    }
}
