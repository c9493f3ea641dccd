/*
 * Supplies the key format, with one placeholder, that the inherited HTTP-context factory uses for
 * LINQ units of work.
 */
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.LinqDatabase
{
    public abstract class HttpContextLinqUnitOfWorkFactory<T> : HttpContextUnitOfWorkFactory<T> where T : class, IEntityObject, new()
    {
        protected override string FactoryKeyFormat
        {
            get { return "HttpCurrentLinqUnitOfWork_{0}"; }
        }
    }
}
