/*
 * Builds SQL units of work for entity type T that are tied to the current HTTP context. Create
 * gets a connection from SqlConnectionFactoryWrapper and can begin a transaction on it. CreateFrom
 * lets a unit for T join another unit's existing connection and transaction. CommitTransaction and
 * RollbackTransaction act on whatever unit Get(true) returns.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    public class HttpContextSqlUnitOfWorkFactory<T>
        : HttpContextUnitOfWorkFactory<T> where T : class, IEntityObject, new()
    {
        public string ConnectionString { get; set; }

        public HttpContextSqlUnitOfWorkFactory(string connectionString)
        {
            ConnectionString = connectionString;
        }

        protected override string FactoryKeyFormat
        {
            get
            {
                return "HttpContextSqlUnitOfWorkFactory_{0}";
            }
        }

        public override IUnitOfWork<T> Create(bool withTransaction)
        {
            // The connection is requested for the current HTTP context rather than opened here,
            // and the transaction flag is passed along with it.
            var connection = SqlConnectionFactoryWrapper
                .GetOrCreateConnection(CurrentHttpContext, ConnectionString, withTransaction);
            var res = new SqlUnitOfWork<T>
            {
                Connection = connection,
            };

            if (withTransaction)
            {                    
                // Without this, Transaction stays null, so CommitTransaction and
                // RollbackTransaction do nothing for this unit.
                res.Transaction = connection.BeginTransaction();
            }
            return res;
        }

        public override IUnitOfWork<T> CreateFrom<TMain>(IUnitOfWork<TMain> unitOfWork)
        {
            Guard.ArgumentNotNull(unitOfWork, "unitOfWork");

            // Any unit implementing IDbUnitOfWork is accepted, not only SqlUnitOfWork.
            var sqlUnitOfWork = unitOfWork as IDbUnitOfWork;

            if (sqlUnitOfWork == null)
            {
                throw new NotSupportedException("Unit of work doesn't support db connections");
            }

            // Only a unit that already has a transaction can be joined, so both units commit or
            // roll back together.
            if (sqlUnitOfWork.Transaction == null)
            {
                throw new NotSupportedException("Db transaction is required");
            }

            var res = new SqlUnitOfWork<T>
                      {
                          Connection = sqlUnitOfWork.Connection,
                          Transaction = sqlUnitOfWork.Transaction,
                      };
            return res;
        }

        public override void CommitTransaction()
        {
            // If the result is not a SqlUnitOfWork<T> or has no transaction, the call silently
            // does nothing.
            var unitOfWork = Get(true) as SqlUnitOfWork<T>;

            if (unitOfWork != null)
            {
                if (unitOfWork.Transaction != null)
                {
                    unitOfWork.Transaction.Commit();
                }
            }
        }

        public override void RollbackTransaction()
        {
            var unitOfWork = Get(true) as SqlUnitOfWork<T>;

            if (unitOfWork != null)
            {
                if (unitOfWork.Transaction != null)
                {
                    unitOfWork.Transaction.Rollback();
                }
            }
        }
    }
}
