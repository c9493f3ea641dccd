/*
 * Validates an entity through a chain. First comes the IEntityValidationService<TEntity> that the
 * current DependencyServiceLocator resolves, when one is registered normally or as the default.
 * Then comes the successor set through SetSuccessor. The first invalid result stops the chain and
 * is returned as it is; with no registered service and no successor, a fresh ValidationResult
 * comes back, which is valid by default.
 */
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.ValidationService
{
    /// <summary>
    /// Проверка сущностей типа <typeparamref name="TEntity"/> сервисом, зарегистрированным в
    /// локаторе, и следующими за ним; без сервиса сущность считается верной.
    /// </summary>
    public class ValidationFacade<TEntity> : IEntityValidationService<TEntity> where TEntity : class, IEntityObject
    {
        private IEntityValidationService<TEntity> _successor;

        public ValidationResult Validate(TEntity entityObject, ValidationActionType actionType)
        {
            var locator = DependencyServiceLocator.Current;
            if (locator.IsRegistered<IEntityValidationService<TEntity>>() || locator.IsDefaultServiceRegistered<IEntityValidationService<TEntity>>())
            {
                var result = locator.GetInstance<IEntityValidationService<TEntity>>().Validate(entityObject, actionType);
                if (!result.IsValid)
                {
                    return result;
                }
            }
            return _successor != null ? _successor.Validate(entityObject, actionType) : new ValidationResult();
        }

        public void SetSuccessor(IEntityValidationService<TEntity> validator)
        {
            _successor = validator;
        }
    }
}
