/*
 * Creates LINQ to SQL units of work for one entity type. Each wraps a DataContext built by a
 * delegate supplied at construction. Create obtains a connection through
 * SqlConnectionFactoryWrapper for the current HTTP context and can begin a transaction on it.
 * CreateFrom builds a context on another unit of work's connection and transaction, so both work
 * inside that transaction. Commit and rollback act on whatever Get(true) returns, when it is a
 * LinqUnitOfWork.
 */
using System;
using System.Data.Common;
using System.Data.Linq;
using System.Data.SqlClient;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.LinqDatabase
{
    public class DefaultHttpContextLinqUnitOfWorkFactory<T> : HttpContextLinqUnitOfWorkFactory<T> where T : class, IEntityObject, new()
    {
        private string _connectionString;
        private Func<SqlConnection, DataContext> _creator;

        public DefaultHttpContextLinqUnitOfWorkFactory(Func<SqlConnection, DataContext> creator, string connectionString)
        {
            _creator = creator;
            _connectionString = connectionString;
        }

        public override IUnitOfWork<T> Create(bool withTransaction)
        {
            var connection = SqlConnectionFactoryWrapper.GetOrCreateConnection(CurrentHttpContext, _connectionString, withTransaction);
            var dc = _creator(connection);
            if (withTransaction)
            {
                // The transaction must be assigned to dc.Transaction so that the context's
                // commands run inside it.
                var transaction = dc.Connection.BeginTransaction();
                dc.Transaction = transaction;
            }

            return new LinqUnitOfWork<T>() {CurrentContext = dc};
        }

        public override IUnitOfWork<T> CreateFrom<TMain>(IUnitOfWork<TMain> unitOfWork)
        {
            Guard.ArgumentNotNull(unitOfWork, "unitOfWork");

            // Both checks run before _creator is called. A unit of work that is not IDbUnitOfWork,
            // or that has no transaction, throws NotSupportedException.
            var dbUow = unitOfWork as IDbUnitOfWork;
            if (dbUow == null)
            {
                throw new NotSupportedException("Unit of work doesn't support db connections");
            }
            if (dbUow.Transaction == null)
            {
                throw new NotSupportedException("Db transaction is required");
            }

            var dc = _creator(dbUow.Connection);
            // DataContext.Transaction is typed DbTransaction, hence the cast from the interface's
            // property.
            dc.Transaction = (DbTransaction) dbUow.Transaction;

            return new LinqUnitOfWork<T>() {CurrentContext = dc};
        }

        public override void CommitTransaction()
        {
            // If there is no LinqUnitOfWork, or its context has no transaction, commit does
            // nothing and throws nothing. RollbackTransaction below behaves the same way.
            var unitOfWork = Get(true) as LinqUnitOfWork<T>;
            if (unitOfWork != null)
            {
                var transaction = unitOfWork.CurrentContext.Transaction;
                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
        }

        public override void RollbackTransaction()
        {
            var unitOfWork = Get(true) as LinqUnitOfWork<T>;
            if (unitOfWork != null)
            {
                var transaction = unitOfWork.CurrentContext.Transaction;
                if (transaction != null)
                {
                    transaction.Rollback();
                }
            }
        }
    }
}
