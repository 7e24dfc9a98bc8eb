/*
 * Writes each logged exception, prefixed with its source name, to the debug output.
 */
using System;
using System.Diagnostics;

namespace SELTARIX.Core.Helpers
{
    public static class Logger
    {
        public static void Log(Exception ex, string source)
        {
            Debug.WriteLine(string.Format("{0}: {1}", source, ex));
        }
    }
}
