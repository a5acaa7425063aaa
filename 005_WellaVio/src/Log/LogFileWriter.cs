/*
 * Times named procedures and writes one '|'-separated line per call into a log file under the
 * executable's LogsEthernet folder, starting a new file after an hour. Nothing is written until
 * Start succeeds. Each call pairs StartProcedure, which records the begin time, with EndProcedure,
 * which writes the line with the elapsed milliseconds and the parameters.
 */
using System;
using System.IO;
using WellaVio.Applications;

namespace WellaVio.Log
{
    public class LogFileWriter
    {
        private int Count = 0;
        private string LastExecuted = "";
        private object[] lastParameters;
        private bool Started = false;
        private DateTime ProcedureBegin;
        private DateTime LogFileStart;

        private string LogFileRoot = "";
        private string LogFileName = "";
        private TextWriter writer;

        /// <summary>
        /// If the folder cannot be created, the error is logged and Started stays false, so
        /// EndProcedure writes nothing.
        /// </summary>
        public void Start()
        {
            try
            {
                LogFileRoot = Path.Combine(bgApplicationBase.Info.GetExeFolder(),"LogsEthernet");
                if (!Directory.Exists(LogFileRoot))
                    Directory.CreateDirectory(LogFileRoot);
                Started = true;
            }
            catch (Exception ex)
            {
                bgApplicationBase.Log("Error starting log,log disabled \r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Clearing Started makes EndProcedure return early until Start is called again.
        /// </summary>
        public void Close()
        {
            Started = false;
        }

        public void StartProcedure()
        {
            ProcedureBegin = DateTime.Now;
        }

        public void EndProcedure(string procedureName, params object[] parameters)
        {
            if (!Started)
                return;

            try
            {
                // Count holds how many times in a row the same procedure name has ended, starting
                // again at 0 for a new name.
                if (procedureName == LastExecuted)
                    Count++;
                else
                    Count = 0;
                LastExecuted = procedureName;
                MakeNewFileIfNeeded();
                // The begin time is whatever StartProcedure last recorded, so a missed
                // StartProcedure measures from an earlier call.
                writer.WriteLine(GetLogLine(ProcedureBegin, procedureName, (DateTime.Now - ProcedureBegin).TotalMilliseconds, GetLogParameters(parameters)));
                writer.Flush();
            }
            catch (Exception ex)
            {
                bgApplicationBase.Log(ex);
            }
        }

        private bool IsTheSame(object[] lastParameters, object[] parameters)
        {
            if (lastParameters.Length != parameters.Length) return false;
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].ToString() != lastParameters[i].ToString())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A file is opened on first use, while writer is null, and replaced once the current file
        /// is 60 minutes old. Each new file gets the header line.
        /// </summary>
        private void MakeNewFileIfNeeded()
        {
            if ((DateTime.Now - LogFileStart).TotalMinutes < 60 && writer != null)
            {
                return;
            }
            if (writer != null) 
                writer.Close();
            // The name has minute resolution, and this constructor overwrites an existing file of
            // the same name.
            writer = new StreamWriter(GetFileName());
            LogFileStart = DateTime.Now;
            writer.WriteLine(GetLogLine("BeginTime", "Query", "Time(ms)", "Parameters"));
        }

        private string GetFileName()
        {
            return Path.Combine(LogFileRoot, DateTime.Now.ToString("yyyyMMddHHmm") + ".log");
        }

        /// <summary>
        /// Joins values with '|' and flattens nested arrays inline, so ("a", new[]{1,2}, null)
        /// gives "a|1|2|null".
        /// </summary>
        private string GetLogLine(params object[] parameters)
        {
            string ret = "";
            foreach (object o in parameters)
            {
                if (ret != "")
                    ret += "|";
                if (o == null)
                    ret += "null";
                else if (o.GetType().IsArray)
                {
                    object[] a = new object[((Array)o).Length];
                    ((Array)o).CopyTo(a, 0);
                    ret += GetLogLine(a);
                }
                else
                    ret += o.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Wraps the values in parentheses and gives nested arrays their own, so {5, new[]{2,3},
        /// null} gives "(5,(2,3),null)".
        /// </summary>
        private string GetLogParameters(params object[] parameters)
        {
            string ret = "(";
            foreach (object o in parameters)
            {
                if (ret.Length > 1)
                    ret += ",";
                if (o == null)
                    ret += "null";
                else if (o.GetType().IsArray)
                {
                    object[] a = new object[((Array)o).Length];
                    ((Array)o).CopyTo(a, 0);
                    ret += GetLogParameters(a);
                }
                else
                    ret += o.ToString();
            }
            return ret + ")";
        }
    }
}
