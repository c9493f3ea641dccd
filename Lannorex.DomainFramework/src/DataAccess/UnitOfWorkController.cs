/*
 * Resolves the unit-of-work factory registered for an entity type through the service locator,
 * either to fetch the current unit of work or to close it. Each entity type T gets its own pair of
 * static methods.
 */
using Lannorex.DomainFramework.Common.Exceptions;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess
{
    public static class UnitOfWorkController<T>
        where T : class, IEntityObject, new()
    {
        public static IUnitOfWork<T> GetCurrentUnitOfWork(bool throwException = true)
        {
            // When throwException is false, an unregistered factory yields null instead of an
            // exception. A registered factory, or a unit of work that comes back null, still
            // throws below.
            if (!throwException && !DependencyServiceLocator.Current.IsRegistered<IUnitOfWorkFactory<T>>())
            {
                return null;
            }

            IUnitOfWorkFactory<T> unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<T>>();

            if (unitOfWorkFactory == null)
            {
                throw new UnitOfWorkFactoryNotDefinedException();
            }

            IUnitOfWork<T> unitOfWork = unitOfWorkFactory.Get(false);

            if (unitOfWork == null)
            {
                throw new UnitOfWorkNotDefinedException();
            }

            return unitOfWork;
        }

        public static void CallCloseToUnitOfWork()
        {
            IUnitOfWorkFactory<T> unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<T>>();

            if (unitOfWorkFactory == null)
            {
                throw new UnitOfWorkFactoryNotDefinedException();
            }

            // Closing goes through the factory, so callers need not hold the unit of work itself.
            unitOfWorkFactory.Close();
        }
    }
}
