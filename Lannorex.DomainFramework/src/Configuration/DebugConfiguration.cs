/*
 * Exposes one shared TraceSwitch, created when the class is first used, through a read-only static
 * property.
 */
using System.Diagnostics;

namespace Lannorex.DomainFramework.Configuration
{
    internal static class DebugConfiguration
    {
        public static TraceSwitch DfTraceSwitch
        {
            get
            {
                return _dfTraceSwitch;
            }
        }

        public static TraceSwitch _dfTraceSwitch = new TraceSwitch("Lannorex.DomainFrameworkTrace", "");
    }
}
