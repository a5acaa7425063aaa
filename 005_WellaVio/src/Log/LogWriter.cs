/*
 * Writes an error to the debug output and to the Windows event log under Source.
 */
using System.Diagnostics;

namespace WellaVio.Log
{
    public static class LogWriter
    {
        public static void WriteError(string Source, System.Exception ex)
        {
            // A failure of either write is swallowed, so these methods never throw to the caller.
            try
            {
                Debug.WriteLine(Source + ":" + ex.ToString());
                EventLog.WriteEntry(Source, ex.ToString(), EventLogEntryType.Error);
            }
            catch
            {
            }
        }

        public static void WriteError(string Source, string Message)
        {
            try
            {
                Debug.WriteLine(Source + ":" + Message);
                EventLog.WriteEntry(Source, Message, EventLogEntryType.Error);
            }
            catch
            {
            }
        }
    }
}
