using System.Diagnostics;

namespace Lannorex.DomainFramework.Common.Logging
{
    /// <summary>
    /// Запись трассировки фреймворка с категорией.
    /// </summary>
    public static class TraceListenerEx
    {
        public static void WriteLine(string message, string category)
        {
            Trace.WriteLine(message, category);
        }
    }
}
