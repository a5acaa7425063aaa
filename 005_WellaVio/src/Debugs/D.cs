/*
 * Appends timestamped lines to a daily log file beside the executing assembly, named "Can"
 * followed by the date as ddMMyyyy.
 */
using System;
using System.Reflection;
using System.IO;

namespace WellaVio.Debugs
{
    public static class D
    {
        private const string DebugFile = @"c:\Log.txt";
        public static void W(string Msg)
        {
        }

        private static object key = new Object();

        /// <summary>
        /// The lock serializes appends from concurrent threads. Each line holds the time, scope,
        /// message and error flag, separated by '|'.
        /// </summary>
        public static void W2(string scope, string message, bool error = false)
        {
            lock (key)
            {
                File.AppendAllText(GetFileName(),
                    DateTime.Now.ToString("dd-MM-yyyy hh:mm:ss:fff") + "|" + scope + "|" + message + "|" + error.ToString() + "\r\n");
            }
        }

        public static void W2(string scope, Exception ex)
        {
            W2(scope, ex.ToString(), false);
        }

        static string GetFileName()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),"Can"+DateTime.Now.ToString("ddMMyyyy")+".log");
        }
    }
}
