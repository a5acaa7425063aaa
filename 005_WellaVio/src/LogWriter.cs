/*
 * Sends information and error messages to the debugger output and to the Windows event log, using
 * Source as the event source name.
 */
using System;
using System.Diagnostics;

namespace WellaVio
{
    public static  class LogWriter
    {
  
        public static void WriteError(string Source, Exception ex)
        {
            try
            { 
                System.Diagnostics.Debug.WriteLine(Source + ":" + ex.ToString());
                // Any exception from logging, for instance when the event log cannot be written,
                // is swallowed, so these methods never fail the caller.
                EventLog.WriteEntry(Source, ex.ToString(), EventLogEntryType.Error);
            }catch { }
        }
        public static void Write(string Source, string s)
        {
            try
            {
               System.Diagnostics.Debug.WriteLine(Source + ":" + s);
                EventLog.WriteEntry(Source, s, EventLogEntryType.Information);
            
            }catch { }
        }
        public static void WriteError(string Source, string Message)
        {
            try
            {
                System.Diagnostics.Debug.WriteLine(Source + ":" + Message);
                EventLog.WriteEntry(Source, Message, EventLogEntryType.Error);

            }
            catch { }

        }

    }

}
