// Stand-in for MigSharp (not served here), written from the calls in 001: the providers a migrator may use.
using System.Collections.Generic;

namespace MigSharp
{
    public class SupportedProviders
    {
        private readonly List<string> names = new List<string>();

        public void Set(IEnumerable<string> providerNames)
        {
            names.Clear();
            names.AddRange(providerNames);
        }

        internal bool Contains(string providerName)
        {
            return names.Contains(providerName);
        }
    }
}
