// Stand-in for MigSharp (not served here), written from the calls in 001: db.Tables["X"], table.Columns["c"].
using System;

namespace MigSharp
{
    public class NamedCollection<T>
    {
        private readonly Func<string, T> create;

        internal NamedCollection(Func<string, T> create)
        {
            this.create = create;
        }

        public T this[string name]
        {
            get { return create(name); }
        }
    }
}
