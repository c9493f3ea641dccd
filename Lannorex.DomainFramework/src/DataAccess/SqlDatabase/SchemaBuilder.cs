using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Provides access to main schema builder.
    /// </summary>
    public static class SchemaBuilder
    {
        /// <summary>
        /// Holds the builder chain; it is created on first use and kept for the process lifetime.
        /// </summary>
        private static ISqlSchemaBuilderChain _chain;
        private static bool _mainBuilderSet;

        /// <summary>
        /// Gets the main database schema builder.
        /// </summary>
        /// <returns>Main database schema builder.</returns>
        public static ISqlSchemaBuilder Current
        {
            get
            {
                // The flag is not locked, so concurrent first reads may add the default builder
                // more than once.
                if (!_mainBuilderSet)
                {
                    var defaultBuilder = DependencyServiceLocator.Current.IsRegistered<ISqlSchemaBuilder>() ?
                        DependencyServiceLocator.Current.GetInstance<ISqlSchemaBuilder>() :
                        new MsSqlSchemaBuilder();

                    // The default builder is added on first read of Current, so a successor set
                    // earlier through SetSuccessor is already in the chain when the default
                    // arrives.
                    Chain.AddDefault(defaultBuilder);

                    _mainBuilderSet = true;
                }
                
                return Chain;
            }
        }

        /// <summary>
        /// Adds a successor to the main database schema builder.
        /// </summary>
        /// <param name="successor">Successor of main and defaults builders.</param>
        public static void SetSuccessor(ISqlSchemaBuilder successor)
        {
            // Successors can be added before or after the first read of Current; each call adds
            // another entry.
            Chain.Add(successor);
        }

        private static ISqlSchemaBuilderChain Chain
        {
            get
            {
                // A chain registered with the service locator wins over the built-in one, but only
                // if it is registered before the first access; after that the cached instance is
                // kept.
                return _chain ?? (_chain =
                    DependencyServiceLocator.Current.IsRegistered<ISqlSchemaBuilderChain>() ?
                        DependencyServiceLocator.Current.GetInstance<ISqlSchemaBuilderChain>() :
                        new SqlSchemaBuilderWithChain());
            }
        }
    }
}
