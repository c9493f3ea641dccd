using System.Data.Linq;

namespace Lannorex.DomainFramework.DataAccess.LinqDatabase
{
    /// <summary>
    /// Единица работы LINQ to SQL: контекст данных с его подключением и транзакцией.
    /// </summary>
    public class LinqUnitOfWork<T> : IUnitOfWork<T> where T : class
    {
        public DataContext CurrentContext { get; set; }
    }
}
