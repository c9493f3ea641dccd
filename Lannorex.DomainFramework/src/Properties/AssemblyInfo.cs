using System.Runtime.CompilerServices;

// The framework's unit tests check the internal SQL expression transformer directly.
[assembly: InternalsVisibleTo("DomainFramework.Tests")]
