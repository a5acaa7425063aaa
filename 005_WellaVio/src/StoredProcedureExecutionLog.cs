/*
 * Records the timings of stored procedure calls to text files, through one shared instance. Start
 * sets the folder and base name and enables logging. StartProcedure stamps a begin time, and
 * EndProcedure writes one line with that time, the name, the elapsed milliseconds and the
 * parameters. The begin time is a single field shared by every caller, so each EndProcedure
 * measures from the latest StartProcedure. Files rotate every 60 minutes, and once per day files
 * 15 or more days old are removed.
 */
using System;
using System.IO;
using System.Threading;
using WellaVio.Applications;

namespace WellaVio
{
    /// <summary>
    /// Grava as procedures dos bancos de dados ativos.
    /// </summary>
    public class StoredProcedureExecutionLog
    {   
        object[] lastParameters;
        DateTime ProcedureBegin;

        DateTime LogFileStart;
        private TextWriter writer;
        private static StoredProcedureExecutionLog _Instance;
        string LogFileRoot = "";
        DateTime _dataactual = new DateTime();

        /// <summary>
        /// Started becomes true only if the folder exists or can be created. A failure clears
        /// LogFileRoot and leaves Started as it was.
        /// </summary>
        public void Start(string nome)
        {
            try
            {
                LogFileNameBase = nome;
                LogFileRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                if (!Directory.Exists(LogFileRoot) ) Directory.CreateDirectory(LogFileRoot);
                Started = true;
            }
            catch (Exception)
            {
                LogFileRoot = "";
            }
        }
        public void Start(string pasta, string nome)
        {
            try
            {
                LogFileNameBase = nome;
                LogFileRoot = pasta;
                if (!Directory.Exists(LogFileRoot)) Directory.CreateDirectory(LogFileRoot);
                Started = true;
            }
            catch (Exception)
            {
                LogFileRoot = "";
            }
        }


        /// <summary>
        /// Counts consecutive repeats of LastExecuted: calls A, A, A give 0, 1, 2, and a different
        /// name resets it to 0.
        /// </summary>
        int Count = 0;
        String LastExecuted = ""; 
        bool Started = false;
        string LogFileName = "";
        string LogFileNameBase = "";
        object Lock = new Object();

        Mutex m = new Mutex();

        private StoredProcedureExecutionLog()
        {
          
        }

        public static StoredProcedureExecutionLog Instance
        {
            get
            {

                if (_Instance == null)
                    _Instance = new StoredProcedureExecutionLog();

                return _Instance;
            }
        }
        
        /// <summary>
        /// Only clears Started, which makes EndProcedure and Debug return at once; the writer is
        /// left as it is.
        /// </summary>
        public void Close()
        {
            if (writer == null)
            { }
            Started = false;
        }


        #region Execution LOG 

        public void StartProcedure()
        {
            ProcedureBegin = DateTime.Now;
        }
        /// <summary>
        /// A call with a string right after the name binds to the erro overload instead, because
        /// string converts better than object. So EndProcedure("p", "x") records x as error text,
        /// not as a parameter.
        /// </summary>
        public void EndProcedure(string procedureName, params object[] parameters)
        {
            EndProcedure(procedureName, "", parameters);
        }
        public void EndProcedure(string procedureName,string erro, params object[] parameters)
        {
            if (!Started)
                return;
            try
            {
                if (procedureName == LastExecuted)
                    Count++;
                else
                    Count = 0;
                LastExecuted = procedureName;

                MakeNewFileIfNeeded();
                string line = GetLogLine(ProcedureBegin, procedureName, (DateTime.Now - ProcedureBegin).TotalMilliseconds, GetLogParameters(parameters));
                if (!string.IsNullOrEmpty(erro)) line = line + "\n" + erro;
                writer.WriteLine(line);
                writer.Flush();
            }
            catch (Exception ex)
            {
                // Any exception here, including one from a writer that could not be opened, goes
                // to bgApplicationBase.Log with the procedure name instead of reaching the caller.
                bgApplicationBase.Log(procedureName + "|" + ex);
            }
        }
        public void Debug(string procedureName)
        {
            if (!Started)
                return;
            try
            {

                MakeNewFileIfNeeded();
                writer.WriteLine(procedureName);
                writer.Flush();
            }
            catch (Exception ex)
            {
                bgApplicationBase.Log(procedureName +"|"+ ex);
            }
        }


        /// <summary>
        /// Builds a line like EndProcedure's, but puts the current time as text where the elapsed
        /// milliseconds would be.
        /// </summary>
        public string GetDetails(string procedureName, params object[] parameters)
        {
            return GetLogLine(ProcedureBegin,
            procedureName,
            DateTime.Now.ToString(), GetLogParameters(parameters));

        }
        void MakeNewFileIfNeeded()
        {
            m.WaitOne();
            try
            {
                // The writer is reused for less than 60 minutes after it was opened: a writer
                // opened at 10:00 is reused by a call at 10:59, and a call at 11:00 opens a new
                // file.
                if (
                    writer != null
                    && (DateTime.Now - LogFileStart).TotalMinutes < 60
                ) return;

                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }

                // Opens in append mode, so two rotations within the same second write to one file,
                // and each one adds a header line.
                writer = new StreamWriter(GetFileName(), true);
                LogFileStart = DateTime.Now;

                writer.WriteLine(GetLogLine("BeginTime", "Query", "Time(ms)", "Parameters"));
            }
            catch
            {

            }
            finally { m.ReleaseMutex(); }

        }

        private void ApagaAntigos()
        {
            try
            {
                if (
                    string.IsNullOrEmpty(LogFileRoot)
                        || !Directory.Exists(LogFileRoot)) return;
                var arquivos = Directory.GetFiles(LogFileRoot);
                for (int i = 0; i < arquivos.Length; i++)
                {
                    // The name ends in the file's "yyyyMMddHHmmss"; a file of 15 or more days ago
                    // goes, also when the cleanup did not run on its fifteenth day.
                    var arquivo = Path.GetFileNameWithoutExtension(arquivos[i]);
                    DateTime dia;
                    // Any file in the folder qualifies by the last 14 characters of its name,
                    // whatever its base name. Names that are shorter or that do not parse are
                    // kept.
                    if (arquivo.Length >= 14 && DateTime.TryParseExact(arquivo.Substring(arquivo.Length - 14), "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out dia)
                        && dia.Date <= DateTime.Now.Date.AddDays(-15))
                    {
                        try
                        {
                            File.Delete(arquivos[i]);
                        }
                        catch { }
                    }
                }
            }
            catch
            {

            }
        }
        private string GetFileName()
        {
            if (_dataactual.Date < DateTime.Now.Date)
            {
                ApagaAntigos();
                _dataactual = DateTime.Now;
            }

           return  Path.Combine(LogFileRoot,  LogFileNameBase + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log");
        }
        /// <summary>
        /// Joins the values with "|", writes null as "null" and flattens nested object arrays
        /// recursively. E.g. (begin, "p", 12.5, "(1)") gives begin|p|12.5|(1), with the time in the
        /// current culture.
        /// </summary>
        string GetLogLine(params object[] parameters)
        {
            string LogLine = "";
            if (parameters == null) return "";
            foreach (var parameter in parameters)
            {
                if (!string.IsNullOrEmpty(LogLine))
                    LogLine += "|";
                if (parameter == null) LogLine += "null";
                else 
                if (parameter.GetType().IsArray)
                    {
                        LogLine += GetLogLine((object[])parameter);
                    }
                else
                    LogLine += parameter.ToString();
            }
            return LogLine;
        }
        /// <summary>
        /// Gives "(a,null,3)" for ("a", null, 3). An array element is skipped but keeps its comma,
        /// so ("a", array, 3) gives "(a,,3)". A null array gives "", and an empty one gives "()".
        /// </summary>
        string GetLogParameters(params object[] parameters)
        {
            string Parameters = "(";
            if (parameters == null) return "";


            try
            {
                foreach (var parameter in parameters)
                {
                    if (Parameters.Length > 1)
                        Parameters += ",";
                    if (parameter == null) Parameters += "null";
                    else
                    if (!parameter.GetType().IsArray)
                        Parameters += parameter.ToString();
                }
                return Parameters + ")";
            }
            catch { return ""; }
        }
        #endregion Execution LOG
    }
}
