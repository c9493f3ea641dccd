// Stand-in for MigSharp (not served here), written from the calls in 001: options of a migrator.
namespace MigSharp
{
    public class MigrationOptions
    {
        private readonly SupportedProviders supportedProviders = new SupportedProviders();

        public SupportedProviders SupportedProviders
        {
            get { return supportedProviders; }
        }
    }
}
