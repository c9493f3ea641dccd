// Stand-in for MigSharp (not served here), written from the calls in 001: one migration found in an assembly.
using System;

namespace MigSharp
{
    internal class Migration
    {
        internal Migration(long timestamp, Type type)
        {
            Timestamp = timestamp;
            Type = type;
        }

        internal long Timestamp { get; private set; }

        internal Type Type { get; private set; }
    }
}
