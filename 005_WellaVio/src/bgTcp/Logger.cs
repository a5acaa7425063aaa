/*
 * Writes debug and error messages to System.Diagnostics.Debug output, prefixed "Debug:" or
 * "Error:"; an exception is logged as its ToString text.
 */
using System;

namespace bgTcp
{
    public static class Logger
    {
        public static void Debug(string Message)
        {
            System.Diagnostics.Debug.WriteLine("Debug:" + Message);
        }
        public static void Error(string Message)
        {
            System.Diagnostics.Debug.WriteLine("Error:"+Message);
        }
        public static void Error(Exception ex)
        {
            Error(ex.ToString());
        }
    }
}
