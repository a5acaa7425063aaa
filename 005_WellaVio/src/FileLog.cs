/*
 * Appends timestamped lines to a daily text log in the Logs folder under the application
 * directory, through one shared instance. WriteFile takes a lock, then MakeNewFileIfNeeded asks
 * GetFileName for today's path and reopens the writer when the path changes. GetFileName also runs
 * ApagaAntigos on the first call of each day. Errors are swallowed at every level, so a failed
 * write is lost without notice.
 */
using System;
using System.IO;
using System.Threading;

namespace WellaVio
{ 
    public class FileLog
    {
        private TextWriter writer;
        private string writerPath;
        private static FileLog _Instance;
        string LogFileRoot = "";
    

        string LogFileNameBase = "";


        /// <summary>
        /// Serializes WriteFile, so only one thread opens, switches or writes the shared writer at
        /// a time.
        /// </summary>
        object Lock = new Object();

        Mutex m = new Mutex();


        /// <summary>
        /// Starts at DateTime's default value, so the first GetFileName call in a process already
        /// counts as a new day and runs ApagaAntigos.
        /// </summary>
        DateTime _dataactual = new DateTime();

        private FileLog()
        {

        }

        public static FileLog Instance
        {
            get
            {

                if (_Instance == null)
                    _Instance = new FileLog();

                return _Instance;
            }
        }


        void Start(string nome)
        {
            LogFileNameBase = nome;
            LogFileRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
        }

        public void Close()
        {
            if (writer == null)
            { }

        }

        /// <summary>
        /// Each line is the local time to the second, a pipe and the text. Alternating between two
        /// names reopens the writer on every call, because the path differs each time.
        /// </summary>
        public void WriteFile(string nome, string info)
        {
            try
            {
                lock (Lock)
                {
                    MakeNewFileIfNeeded(nome);
                    writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "|" + info);
                    writer.Flush();
                }
            }
            catch (Exception)
            {

            }
        }
        
        /// <summary>
        /// A writer is opened when none exists, the name changed or the current day's file is
        /// absent; otherwise the open one is kept. The header is written on every open, even when
        /// appending to an existing file.
        /// </summary>
        private void MakeNewFileIfNeeded(string nome)
        {
            m.WaitOne();
            try
            {
                
                string path = GetFileName(nome);
                if(writer !=null && path == writerPath && File.Exists(path)) return;
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }
                writer = new StreamWriter(path, true);
                writerPath = path;
                writer.WriteLine("Date|Information");
            }
            catch {  }
            finally { m.ReleaseMutex(); }

        }

        private string GetFileName(string nome)
        {
            // Start runs on every call, resetting the base name to nome and the root to the Logs
            // folder under the application directory.
            Start(nome);
            if (_dataactual.Date < DateTime.Now.Date)
            {
                ApagaAntigos();
                _dataactual = DateTime.Now;
            }
            try
            {
                if (!Directory.Exists(LogFileRoot)) Directory.CreateDirectory(LogFileRoot);
            }
            catch (Exception)
            {
                // With an empty root, Path.Combine returns just the file name, so the log lands in
                // the current working directory.
                LogFileRoot = "";
            }
            // Base name, then the eight-digit year-month-day, then .log, so a new file starts each
            // calendar day.
            return Path.Combine(LogFileRoot, LogFileNameBase + DateTime.Now.ToString("yyyyMMdd") + ".log");
        }

        /// <summary>
        /// Deletes files whose path contains the date of 15 days earlier in "yyyyMMdd" form. A
        /// failure on one file does not stop the loop.
        /// </summary>
        private void ApagaAntigos()
        {
            try
            {
                if (
                    string.IsNullOrEmpty(LogFileRoot)
                        || !Directory.Exists(LogFileRoot)) return;
                var arquivos = Directory.GetFiles(LogFileRoot);
                for(int i =0; i< arquivos.Length;i++)
                {
                    var arquivo = arquivos[i];
                    if (arquivo.IndexOf(DateTime.Now.AddDays(-15).ToString("yyyyMMdd")) != -1)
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


    }
}
