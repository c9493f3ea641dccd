using System;
using System.Collections.Generic;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// Транзакция над сущностями типа <typeparamref name="T"/> и присоединенных через
    /// <see cref="With{TOther}"/> типов: все они работают в одной транзакции единицы работы
    /// <typeparamref name="T"/>. Без Commit транзакция откатывается при Dispose. Транзакция,
    /// открытая внутри уже идущей транзакции того же типа, работает в ней, а фиксирует или
    /// откатывает ее внешняя.
    /// </summary>
    public class BusinessServiceTransaction<T> : IDisposable where T : class, IEntityObject
    {
        private readonly IUnitOfWorkFactory<T> _factory;
        private readonly IUnitOfWork<T> _unitOfWork;
        private readonly List<Action> _closeActions = new List<Action>();
        private readonly bool _nested;
        private bool _completed;

        public BusinessServiceTransaction()
        {
            _factory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<T>>();
            var current = _factory.Get() as IDbUnitOfWork;
            _nested = current != null && current.Transaction != null && current.Transaction.Connection != null;
            _unitOfWork = _factory.Get(true);
            _closeActions.Add(_factory.Close);
        }

        /// <summary>
        /// Присоединяет к транзакции сущности типа <typeparamref name="TOther"/>.
        /// </summary>
        public BusinessServiceTransaction<T> With<TOther>() where TOther : class, IEntityObject
        {
            var factory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<TOther>>();
            factory.Join(_unitOfWork);
            _closeActions.Add(factory.Close);
            return this;
        }

        /// <summary>
        /// Фиксирует транзакцию.
        /// </summary>
        public void Commit()
        {
            Complete(_factory.CommitTransaction);
        }

        /// <summary>
        /// Откатывает транзакцию.
        /// </summary>
        public void Rollback()
        {
            Complete(_factory.RollbackTransaction);
        }

        public void Dispose()
        {
            if (!_completed)
            {
                Rollback();
            }
        }

        private void Complete(Action action)
        {
            if (_completed)
            {
                return;
            }
            _completed = true;
            if (_nested)
            {
                return;
            }
            try
            {
                action();
            }
            finally
            {
                _closeActions.ForEach(p => p());
            }
        }
    }
}
