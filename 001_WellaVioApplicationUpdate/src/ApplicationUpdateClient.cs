/*
 * Checks an HTTP update server for newer versions of the running application's files and hands the
 * actual replacement to a separate updater process. The client fetches the server's
 * `<AppName>.xml` catalogue once, caches it, and compares it with the local catalogue and with the
 * database version read through `DatabaseHelper`. `GetUpdates` drives the in-app side: it
 * refreshes `Updater.exe` and `ApplicationUpdate.dll`, decides between a forced full update and a
 * newer-files update, starts the updater and asks the host to close. In the updater process,
 * `GetNewerFiles` or `GetAllFiles` fill a shared file list and download into the cache folder,
 * then `Backup`, `MoveFromCache` and, on failure, `RollBack` all walk that same list. Failures are
 * recorded in a state field and written to `Update.log` rather than thrown, except when starting
 * the updater fails.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;

namespace WellaVio.ApplicationUpdate
{
    /// <summary>
    /// Holds one update session: the cached server catalogue, the list of files chosen for
    /// replacement and the last failure state all live in instance fields. So the download, backup,
    /// move and rollback calls must be made on the same instance, in that order.
    /// </summary>
    public class UpdateClient
    {
        /// <summary>
        /// These two names are fetched by `UpdaterUpdate` and skipped by the cache, backup and move
        /// steps; `BelongsToUpdater` matches them case-insensitively.
        /// </summary>
        private static readonly string UpdaterExe = "Updater.exe";
        private static readonly string UpdaterDll = "ApplicationUpdate.dll";
        private string EstablishmentUpdateUID { get; set; }

        #region Fields

        /// <summary>
        /// `Percent` is computed from the loop index before the item is handled, so it runs from 0
        /// and never reaches 100 inside a loop.
        /// </summary>
        public delegate void ProgressDelegate(string Message, int Percent);
        public event ProgressDelegate OnReportProgress;
        public delegate void ReportDelegate(String Message);
        static public event ReportDelegate EvReport;
        public delegate void FileDownLoadProgressDelegate(string FileName, int Percentagem);
        public event FileDownLoadProgressDelegate OnDownloadProgress;
        public delegate void CloseAppDelegate();
        public event CloseAppDelegate OnCloseApp;

        /// <summary>
        /// Static, so it is shared by every instance; `CheckDB` refuses to proceed while it is
        /// true.
        /// </summary>
        private static bool IsInDBUpdate = false;
        /// <summary>
        /// Cache of the server catalogue; once set, `GetServerApplicationInfo` returns it without
        /// another request.
        /// </summary>
        private UpdateApplication ServerAppInfo = null;

        /// <summary>
        /// Starts at `Success`; each failing step overwrites it, and `GetUpdates` stops when it is
        /// anything else after the updater refresh.
        /// </summary>
        private UpdateClientState _UpdateClientState = UpdateClientState.Success;
        private string _Server;
        private string _ServerUrl;
        private UpdateApplication _Aplicacao;
        private UpdateApplication _AplicacaoNoServidor;

        /// <summary>
        /// The cache and backup folders both default to subfolders of the entry assembly's folder,
        /// set by the constructors.
        /// </summary>
        private String _CacheFolder;
        private String _BackupFolder;
        private String _AppFolder;

        /// <summary>
        /// Filled by `GetNewerFiles` or `GetAllFiles`, then read by `Backup`, `MoveFromCache` and
        /// `RollBack`; it is empty until one of the first two runs.
        /// </summary>
        private List<ApplicationFile> _FilesToUpdate;
        private string _CurrentFile;

        /// <summary>
        /// Static and public, so the last constructed instance's connection string is the one every
        /// instance and static helper sees.
        /// </summary>
        public static string _connectionString;

        private bool? _IsForceUpdateResume;

        #endregion Fields

        #region Constructor

        public UpdateClient(string Server,string establishmentUpdateUID, UpdateApplication App, string connectionString)
        {
            if (App == null) Log("App is Null");
            // Takes the folder of the process's entry assembly, which in the updater process is
            // the updater's own folder.
            this._AppFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            this._CacheFolder = Path.Combine(
                this._AppFolder, "UPDATE");
            this._BackupFolder = Path.Combine(
             this._AppFolder, "BACKUP");
            EstablishmentUpdateUID = establishmentUpdateUID;
            // A null, empty or single-space id is replaced by a fixed ten-character value, so the
            // argument passed to the updater in `GetUpdates` is never empty.
            if (string.IsNullOrEmpty(EstablishmentUpdateUID)||EstablishmentUpdateUID==" ") EstablishmentUpdateUID = "xxxxxxxxxx";
            _connectionString = connectionString;
            this._Server = Server;
            this._Aplicacao = App;
            this._ServerUrl = Server;
            Report("ServerUrl:" + this._ServerUrl);
            this._FilesToUpdate = new List<ApplicationFile>();
        }

        public UpdateClient(string Server, int port, UpdateApplication App, string connectionString)
        {
            if (App == null) Log("App is Null");
            this._AppFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            this._CacheFolder = Path.Combine(
                this._AppFolder, "UPDATE");
            this._BackupFolder = Path.Combine(
             this._AppFolder, "BACKUP");
            _connectionString = connectionString;
            this._Server = Server;
            this._Aplicacao = App;
            this._ServerUrl = "http://" + Server + ":" + port.ToString() + "/";
            Report("ServerUrl:" + this._ServerUrl);
            this._FilesToUpdate = new List<ApplicationFile>();
            // This constructor never assigns `EstablishmentUpdateUID` before this test, so the
            // fixed value is always used here.
            if (string.IsNullOrEmpty(EstablishmentUpdateUID)||EstablishmentUpdateUID==" ") EstablishmentUpdateUID = "xxxxxxxxxx";
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Returns false when the server catalogue cannot be read or the shared `IsInDBUpdate` flag
        /// is set. The database version is only logged next to the server's `MaxDBVersion`; the two
        /// are not compared.
        /// </summary>
        public bool CheckDB()
        {
            UpdateApplication AppNoServidor = GetServerApplicationInfo();
            if (AppNoServidor == null) return false;
            Report("Versão da Base de Dados :" + GetDBVersion(_Aplicacao.Aplication.Name, _connectionString)+" aplicação: "+AppNoServidor.MaxDBVersion);
            if (IsInDBUpdate){
                _UpdateClientState = UpdateClientState.IsInUpdate;
                Report("Base de Dados Em Actualização:");
                return false;
            }
            else
            {
               
                _UpdateClientState =  UpdateClientState.Success;

                return true;
            }
        }

        /// <summary>
        /// Compares the local catalogue with the server's without the database check. It returns
        /// true only when `IsOlderThan` reports the local entry as older than the server's.
        /// </summary>
        public bool AsUpdatesWithoutDBCheck()
        {
            Report("À procura de Actualizações.");
            if (IsForceUpdateResume)
            {
                try
                {
                }
                catch { }
                return false;
            }
            bool r = false;
            UpdateApplication update = GetServerApplicationInfo();
            if (update == null)
            {
                _UpdateClientState = UpdateClientState.ContentToServerFail;
                Report("Impossivel Ler Catalogo");
                return false;
            }
            try
            {
                // An exception from the comparison is logged and leaves `r` false, so it counts as
                // "no updates".
                r = _Aplicacao.IsOlderThan(update);
            }
            catch (Exception ex)
            {
                Report(ex.ToString());
            }
            if (!r)
            {
                _UpdateClientState = UpdateClientState.NoUpdatesFound;
                // When nothing is found, the whole log file is deleted before this message is
                // written, so the log starts over.
                ReportDelete();
                Report("Sem Actualizações.");
            }
            return r;
        }

        /// <summary>
        /// The order is size-capped log cleanup, then the database check, then the catalogue
        /// comparison. The state is set to `BasDbVersion` whenever `CheckDB` fails, even when the
        /// cause was an unreachable server.
        /// </summary>
        public bool AsUpdates(bool CheckForced)
        {
            
                if (IsForceUpdateResume)return false;
                ClearLog();
                if (!CheckDB())
                {
                    _UpdateClientState = UpdateClientState.BasDbVersion;
                    Report("Versão de BD Invalida");
                    return false;
                }
                bool r = AsUpdatesWithoutDBCheck();
                if (!r)
                {
                    _UpdateClientState = UpdateClientState.NoUpdatesFound;
                    Report("Sem Actualizações");
                }
                else Report("Actualizações Encontradas");
                return r;
           
           
        }

        public bool AsUpdates()
        {
            return AsUpdates(false);
        }

        private bool IsForceUpdateResume
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Downloads a `ForceUpdate` counter file over the local copy and compares the numbers. For
        /// example, local 3 and server 4 make the update forced, while equal numbers do not.
        /// Unreadable or non-numeric text counts as 0.
        /// </summary>
        private bool IsForcedUpdate()
        {
            if (IsForceUpdateResume)return false;
            string ForcedUpdateFileName = Path.Combine(GetAppFolder(), "ForceUpdate");
            int ServerID = 0;
            int LocalID = 0;
            // The local value must be read before `GetFile` below overwrites the same file in the
            // app folder.
            if (File.Exists(ForcedUpdateFileName))int.TryParse(File.ReadAllText(ForcedUpdateFileName),out LocalID);
            bool r = GetFile(("ForceUpdate"), GetAppFolder());
            if (r)
            {
                int.TryParse(File.ReadAllText(ForcedUpdateFileName), out ServerID);
                if (ServerID == LocalID) r = false;
            }
            else
            {
                // Only when the shared counter cannot be downloaded is an application-specific
                // "<Name>ForceUpdate" file tried, using the same read-then-download-then-compare
                // steps.
                string AppForcedUpdateFileName = Path.Combine(GetAppFolder(), _Aplicacao.Name + "ForceUpdate");
                if (File.Exists(AppForcedUpdateFileName)) int.TryParse(File.ReadAllText(AppForcedUpdateFileName), out LocalID);
                r = GetFile((_Aplicacao.Name + "ForceUpdate"), GetAppFolder());
                if (r)
                {
                    int.TryParse(File.ReadAllText(AppForcedUpdateFileName), out ServerID);
                    if (ServerID == LocalID) r = false;
                }
            }

            Log("Forced=" + r.ToString());
            Log("Forced Update");
            return r;
        }

        public bool UpdaterUpdate()
        {
            if (IsForceUpdateResume)return true;
            // `&&` short-circuits, so the DLL is fetched only if the executable step succeeded.
            bool r = GetUpdaterFile(UpdaterExe) && GetUpdaterFile(UpdaterDll);
            Log("UpdaterUpdate End:" + r.ToString());
            return r;
        }

        /// <summary>
        /// Downloads one updater file into the app folder when the server lists a newer version
        /// than the file on disk, or when the local catalogue has no entry for it. The existing
        /// file is first renamed to .UPD.
        /// </summary>
        private bool GetUpdaterFile(string UpdaterFileName)
        {
            bool r = true;
            UpdateApplication update = GetServerApplicationInfo();
            if (update == null)return false;
            ApplicationFile serverFile = update.GetApplicationFileByName(UpdaterFileName);
            // A missing file on disk yields an entry carrying only the name, which `IsOlderThan`
            // then compares against the server entry.
            ApplicationFile localFile = GetLocalFileApplicationFile(UpdaterFileName);
            if ((serverFile != null && localFile.IsOlderThan(serverFile)) || (Aplicacao.GetApplicationFileByName(UpdaterFileName) == null))
            {
                Ghost(UpdaterFileName);
                r = GetFile(UpdaterFileName, GetAppFolder());
                if (!r) Report("Erro: Error ao transferir o ficheiro: " + UpdaterFileName);
                else Report(UpdaterFileName + "Actualizado.");
            }
            return r;
        }

        /// <summary>
        /// Renames an existing app-folder file to the same name with extension .UPD, deleting any
        /// earlier .UPD first, so a new copy can be written under the original name. Errors are
        /// only logged. `CleanGhosts` later removes these files.
        /// </summary>
        private void Ghost(string FileName)
        {
            try
            {
                // These named DLLs are never renamed; `IsTpa` lists the same names for
                // `GetAllFiles`.
                if (FileName == "Gpp.dll" || FileName == "Plat.dll" || FileName == "SmartPay.dll" || FileName == "SmartPay32.dll" || FileName == "TPA.dll" || FileName == "Utils.dll" ) return;
                // `Path.Combine` returns `FileName` unchanged when it is already a full path, as
                // it is when called from `MoveFromCache`.
                string BaseFileName = Path.Combine(GetAppFolder(), FileName);
                FileInfo ObsoleteFile = new FileInfo(BaseFileName);
                if (!ObsoleteFile.Exists)
                {
                    Report(string.Format( "O Ficheiro Não Existe:" + FileName));
                    return;
                }
                string ObsoleteName = Path.ChangeExtension(BaseFileName, "UPD");
                if (File.Exists(ObsoleteName))File.Delete(ObsoleteName);
                ObsoleteFile.MoveTo(ObsoleteName);
                Report("Ghosting:" + FileName);
            }
            catch (Exception ex)
            {
                Report("Ghost Fail:" + ex.ToString());
            }
        }

        private ApplicationFile GetLocalFileApplicationFile(string Name)
        {
            string FileName = Path.Combine(GetAppFolder(), Name);
            return File.Exists(FileName) ? new ApplicationFile(FileName) : new ApplicationFile() { Name = Name };
        }

        /// <summary>
        /// The in-app entry point. It removes old .UPD files and refreshes the updater files. If a
        /// forced update or a newer version is found, it writes the `UpdateStart` marker, launches
        /// `Updater.exe` with the session parameters and raises `OnCloseApp`. It returns true only
        /// when the updater was started.
        /// </summary>
        public bool GetUpdates( Mode mode, bool service)
        {
            bool r = false;
            if (IsForceUpdateResume)return false;
            CleanGhosts();
                // An unfinished earlier update is only logged here; it does not stop this run.
                if(BadUpdate())
                {
                    Report("O Update Anterior não foi Terminado");
                    r = false;
                }
                if (!UpdaterUpdate())
                {
                    Report("Erro: Error ao actualizar o ficheiro: Updater.exe");
                    r = false;
                }
                    // Failures from the updater refresh or the catalogue download have already
                    // changed the state, so this is where they end the run.
                    if (_UpdateClientState !=UpdateClientState.Success) return false;
                    Report("Procurar Actualizações");
                    bool isForcedUpdate = IsForcedUpdate();
                    if (isForcedUpdate || AsUpdates(false))
                    {
                        Report("Inicio de Actualizações");
                        try
                        {
                            // The enum's integer value is passed as text: `NewerFiles` gives "1",
                            // and a forced update uses `AllFile`, which gives "0".
                            string updateType = ((int)UpdateType.NewerFiles).ToString();
                            if (isForcedUpdate) updateType = ((int)UpdateType.AllFile).ToString();
                            string cmdString = Path.Combine(Path.GetDirectoryName(
                            Assembly.GetEntryAssembly().Location), UpdaterExe);
                            UpdateStart();
                            // The logged command line masks the connection string with asterisks;
                            // the real one passed next contains it in quotes.
                            Report("A iniciar " + cmdString + " " + updateType + " " + _Aplicacao.Name + " " + _ServerUrl + " " + ((int)mode).ToString() + " \"" + "***" + "\" " + (service? "1" : "0") +" "+ EstablishmentUpdateUID + "  New");
                            // Argument order: update type, app name, server URL, mode (0
                            // `Verbose`, 1 `Quiet`), quoted connection string, service flag 1/0,
                            // establishment id, then "New".
                            Process.Start(cmdString, updateType + " " + _Aplicacao.Name + " " + _ServerUrl + " " + ((int)mode).ToString() + " \"" + _connectionString + "\" " + (service ? "1" : "0") + " " + EstablishmentUpdateUID + "  New");
                            Report("Close App");
                            CloseApp();// Para permitir alterar o propio Update sem ficheiros em uso.
                            r = true;
                        }
                        catch (Exception ex)
                        {
                            Report("Erro:" + ex.ToString());
                            throw;
                        }
                        finally
                        {
                        }
                    }
                    return r;
        }

        /// <summary>
        /// Deletes every *.UPD file left in the app folder by `Ghost`; a failure stops the loop and
        /// is only logged.
        /// </summary>
        public static void CleanGhosts()
        {
            try
            {
                string[] FilesToDelete = Directory.GetFiles(GetAppFolder(), "*.UPD");
                foreach (string FileToDelete in FilesToDelete) File.Delete(FileToDelete);
            }
            catch (Exception ex)
            {
                Report("Fail to Clean" + ex.ToString());
            }
        }

        /// <summary>
        /// True when the `UpdateStart` marker exists and was created within the last 10 minutes.
        /// For example, a marker created 5 minutes ago returns true and one created 15 minutes ago
        /// returns false.
        /// </summary>
        private bool BadUpdate()
        {
            FileInfo updateStartInfo = new FileInfo(Path.Combine(_AppFolder, "UpdateStart"));
            return (updateStartInfo.Exists&&!(updateStartInfo.CreationTime<DateTime.Now.AddMinutes(-10)));
        }

        /// <summary>
        /// Creates the marker whose creation time `BadUpdate` checks; `UpdateEnd` removes it.
        /// </summary>
        private void UpdateStart()
        {
            File.CreateText(Path.Combine(_AppFolder, "UpdateStart"));
        }

        public void UpdateEnd()
        {
            try
            {
                if (!File.Exists(Path.Combine(_AppFolder, "UpdateStart"))) return;
                File.Delete(Path.Combine(_AppFolder, "UpdateStart"));
            }
            catch { }
        }

        /// <summary>
        /// Downloads into the cache folder every server file not owned by the updater that is
        /// missing locally or not older than the local entry, recording each in `_FilesToUpdate`.
        /// Once a download fails, `r &amp;&amp; ...` skips the remaining downloads, but the files
        /// are still listed.
        /// </summary>
        public bool GetNewerFiles()
        {
            bool r = true;
            _FilesToUpdate.Clear();
            CreateCache();
            if (AsUpdates(true))
            {
                Report("A transferir Actualizações.");
                _AplicacaoNoServidor = GetServerApplicationInfo();
                if (_AplicacaoNoServidor == null) return false;
                // The main executable entry is compared separately from the `Files` list and
                // fetched only when the local one is older.
                if (_Aplicacao.Aplication.IsOlderThan(_AplicacaoNoServidor.Aplication))
                {
                    r = r && GetFile(_AplicacaoNoServidor.Aplication);
                    _FilesToUpdate.Add(_AplicacaoNoServidor.Aplication);
                }

                for (int i = 0; i < _AplicacaoNoServidor.Files.Count; i++)
                {
                    if (!BelongsToUpdater(_AplicacaoNoServidor.Files[i]))
                    {
                        ApplicationFile AppLocalFile = _Aplicacao.GetApplicationFileByName(_AplicacaoNoServidor.Files[i].Name);
                        // Equal versions also satisfy this test, because the server entry is then
                        // not older than the local one.
                        if (AppLocalFile == null || !_AplicacaoNoServidor.Files[i].IsOlderThan(AppLocalFile))
                        {
                            // For example, with 12 server files, index 3 reports 25 percent.
                            ReportProgress("A copiar ficheiro:" + _AplicacaoNoServidor.Files[i].Name, (int)(100d * ((double)i / _AplicacaoNoServidor.Files.Count)));
                            r = r && GetFile(_AplicacaoNoServidor.Files[i]);
                            _FilesToUpdate.Add(_AplicacaoNoServidor.Files[i]);
                            // Lets the Windows Forms message loop run between downloads so the
                            // progress display can repaint.
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                }

                Report("Fim de Transferencia.");
            }
            return r;
        }

        /// <summary>
        /// Same as `GetNewerFiles` but without any version comparison. The executable and every
        /// listed file are downloaded, except updater files and the names `IsTpa` matches.
        /// </summary>
        public bool GetAllFiles()
        {
            bool r = true;
            Report("A Actualizar todos os Ficheiros.");
            _FilesToUpdate.Clear();
            CreateCache();
            _AplicacaoNoServidor = GetServerApplicationInfo();
            if (_AplicacaoNoServidor == null) return false;
            r = r && GetFile(_AplicacaoNoServidor.Aplication);
            _FilesToUpdate.Add(_AplicacaoNoServidor.Aplication);

            for (int i = 0; i < _AplicacaoNoServidor.Files.Count; i++)
            {
                if (!BelongsToUpdater(_AplicacaoNoServidor.Files[i]))
                {
                    ReportProgress("A copiar ficheiro:" + _AplicacaoNoServidor.Files[i].Name, (int)((double)(100 * i) / _AplicacaoNoServidor.Files.Count));
                    // Names matched by `IsTpa` still get a progress report but are neither
                    // downloaded nor added to the replacement list.
                    if(!IsTpa(_AplicacaoNoServidor.Files[i]))
                     {
                        r = r && GetFile(_AplicacaoNoServidor.Files[i]);
                        _FilesToUpdate.Add(_AplicacaoNoServidor.Files[i]);
                     }
                }
                
            }

            Report("Fim de Transferencia.");
            return r;
        }

        private bool IsTpa(ApplicationFile applicationFile)
        {
            string fileName = applicationFile.Name;
            return (fileName == "Gpp.dll" ||
                 fileName == "Plat.dll"
                 ||
                 fileName == "SmartPay.dll"
                 ||
                 fileName == "SmartPay32.dll"
                 ||
                 fileName == "TPA.dll"
                 ||
                 fileName == "Utils.dll");
            
        }

        /// <summary>
        /// A null entry counts as not belonging to the updater; names are upper-cased so any casing
        /// of the two updater file names matches.
        /// </summary>
        private bool BelongsToUpdater(ApplicationFile applicationFile)
        {
            if (applicationFile == null) return false;
            string fileName = applicationFile.Name.ToUpper();
            return (fileName == "UPDATER.EXE" || fileName == "APPLICATIONUPDATE.DLL");
        }

        /// <summary>
        /// Catalogue files always go to the cache folder, never directly into the app folder.
        /// </summary>
        public bool GetFile(ApplicationFile applicationFile)
        {
            return GetFile(applicationFile.Name, _CacheFolder);
        }

        /// <summary>
        /// Fetches a small text resource and parses it as an integer. Any failure, empty body or
        /// non-numeric text gives 0, so 0 cannot be told apart from an error. Exceptions also set
        /// `FailToGetFile`.
        /// </summary>
        public int GetFileValue(string applicationFileName, string Folder)
        {
            _CurrentFile = applicationFileName;
            try
            {
                if (string.IsNullOrEmpty(_Server)) return 0;
                WebRequest request = WebRequest.CreateDefault(
                    new Uri(_ServerUrl + applicationFileName));
                Report(_ServerUrl + applicationFileName);
                request.Method = "GET";
                WebResponse response = request.GetResponse();
                if (response == null) return 0;
                var httpWebResponse = response as HttpWebResponse;
                if (httpWebResponse.StatusCode != HttpStatusCode.OK) return 0;
                var responseStream = httpWebResponse.GetResponseStream();
                if (httpWebResponse.ContentLength <= 0)
                {
                    Log("Content 0");
                    return 0;
                }
                if (responseStream.CanSeek) responseStream.Position = 0;
                TextReader reader = new StreamReader(responseStream);
                string sValue = reader.ReadToEnd();
                int retorno = 0;
                int.TryParse(sValue, out retorno);
                return retorno;
            }
            catch (Exception ex)
            {
                _UpdateClientState = UpdateClientState.FailToGetFile;
                Report("Erro:" + ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Downloads one server file into `Folder` under the same name. It returns false without
        /// throwing on a non-OK status, an empty or unknown length, an unsafe name or any I/O
        /// error; errors also set `FailToGetFile`.
        /// </summary>
        public bool GetFile(string applicationFileName, string Folder)
        {
            _CurrentFile = applicationFileName;
            try
            {
                Report("A transferir:" + applicationFileName + " para:" + Folder);
                if (string.IsNullOrEmpty(_Server)) return false;
                WebRequest request = WebRequest.CreateDefault(
                    new Uri(_ServerUrl + applicationFileName));
                // 40 seconds, against the 3-second limit used for the catalogue request.
                request.Timeout = 40000;
                Report(_ServerUrl + applicationFileName);
                request.Method = "GET";
                WebResponse response = request.GetResponse();
                if (response == null) return false;
                var httpWebResponse = response as HttpWebResponse;
                if (httpWebResponse.StatusCode != HttpStatusCode.OK) return false;
                var responseStream = httpWebResponse.GetResponseStream();
                if (httpWebResponse.ContentLength <= 0)
                {
                    Log("Content 0");
                    return false;
                }
                // `PathInFolder` throws for a name that resolves outside `Folder`; the catch below
                // turns that into a false result.
                string NewFileName = PathInFolder(Folder, applicationFileName);
                // An existing copy is removed first; if it cannot be deleted, `File.Create` below
                // still attempts to overwrite it.
                TryToDelete(NewFileName);

                using (var fileStream = File.Create(NewFileName))
                {
                    var source = new BinaryReader(responseStream);
                    var destination = new BinaryWriter(fileStream);
                    byte[] bytes;
                    int downloaded = 0;
                    for (; downloaded < httpWebResponse.ContentLength; downloaded += bytes.Length)
                    {
                        // Reads at most 1000 bytes per pass, trimming the last chunk. For example,
                        // a length of 2500 is read as 1000, 1000 and 500.
                        int ChunkSize = (downloaded + 1000 > httpWebResponse.ContentLength) ?
                               (int)httpWebResponse.ContentLength - downloaded : 1000;
                        bytes = source.ReadBytes(ChunkSize);
                        // A stream that ends before `ContentLength` bytes is treated as a failed
                        // download.
                        if (bytes.Length == 0) throw new EndOfStreamException();
                        destination.Write(bytes);
                        destination.Flush();
                    }
                    source.Close();
                    destination.Close();
                }
                Report("Transferencia de: " + applicationFileName + "Concluida.");
                return true;
            }
            catch (Exception ex)
            {
                _UpdateClientState = UpdateClientState.FailToGetFile;
                Report("Erro:" +  ex.ToString());
                return false;
            }
        }

        private void TryToDelete(string FileName)
        {
            try
            {
                if (!File.Exists(FileName)) return;
                File.Delete(FileName);
            }
            catch (Exception ex)
            {
                Report(string.Format("Erro ao apagar o ficheiro: {0}\r\n{1}", FileName, ex.ToString()));
            }
        }

        /// <summary>
        /// Rejects names whose full path leaves the folder. For example, folder "C:\App" with
        /// "..\x.dll" resolves to "C:\x.dll", which lacks the prefix "C:\App\" and throws. An empty
        /// folder is checked against the current directory.
        /// </summary>
        private static string PathInFolder(string folder, string fileName)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            string prefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(baseFull, fileName));
            if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new IOException("File name outside the target folder: " + fileName);
            // The returned path is the plain combination, not the normalized one used for the
            // check.
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Returns the cached catalogue, or downloads and deserializes `&lt;AppName&gt;.xml`. On
        /// any failure it returns null and sets `ContentToServerFail`, and since nothing is cached,
        /// the next call tries again.
        /// </summary>
        public UpdateApplication GetServerApplicationInfo()
        {
            if (ServerAppInfo != null) return ServerAppInfo;
            try
            {
                if (_AplicacaoNoServidor != null) return _AplicacaoNoServidor;
                if (string.IsNullOrEmpty(_Server)) return _AplicacaoNoServidor;
                WebRequest request = WebRequest.CreateDefault(
                    new Uri(_ServerUrl + _Aplicacao.Name + ".xml"));
                // Kept short because this request is the first contact with the server in every
                // check.
                request.Timeout = 3000;//timeout 3 s 
                request.Method = "GET";
                WebResponse response = request.GetResponse();
                if (response == null) return null;
                var httpWebResponse = response as HttpWebResponse;
                if (httpWebResponse.StatusCode != HttpStatusCode.OK) return null;
                XmlSerializer serializer = new XmlSerializer(typeof(UpdateApplication));
                ServerAppInfo = (UpdateApplication)serializer.Deserialize(httpWebResponse.GetResponseStream());
                response.Close();
            }
            catch (Exception ex)
            {
                _UpdateClientState = UpdateClientState.ContentToServerFail;
                Report(ex.ToString());
                return null;
            }
            return ServerAppInfo;
        }

        /// <summary>
        /// These static helpers derive the catalogue name from the entry assembly's file name.
        /// </summary>
        public static UpdateApplication GetLocalApplicationInfo()
        {
            return GetLocalApplicationInfo(GetAppFolder(), GetAppFileName());
        }

        public static string GetLocalDbVersion()
        {
            return GetLocalApplicationInfo(GetAppFolder(), GetAppFileName()).MaxDBVersion;
        }

        /// <summary>
        /// An exact string comparison, e.g. "12.3" matches only "12.3". An empty database version
        /// from a failed read never matches a non-empty local value.
        /// </summary>
        public bool GetCanRanWithThisDB()
        {
            return GetLocalApplicationInfo(GetAppFolder(), GetAppFileName()).MaxDBVersion
                == GetDBVersion(_Aplicacao.Aplication.Name, _connectionString);

        }

        public bool GetCanRanWithThisDBLocal()
        {
            return true;
        }

        /// <summary>
        /// Loads `&lt;directoryName&gt;\&lt;appName&gt;.xml`, first writing a default catalogue
        /// when none exists. The default lists the app as "&lt;appName&gt;.EXE" and takes its
        /// `MaxDBVersion` from the product version. Any exception is logged and yields null.
        /// </summary>
        public static UpdateApplication GetLocalApplicationInfo(string directoryName, string appName)
        {
            UpdateApplication r = null;
            FileInfo fi = new FileInfo(appName); //Se o ficheiro estiver a ser executado para remover a extensão
            Report(directoryName + ";" + appName);
            // Only .EXE and .XML extensions are stripped, case-insensitively, so "App.exe" and
            // "App.xml" both become "App".
            if (fi.Extension.ToUpper() == ".EXE" || fi.Extension.ToUpper() == ".XML")
                appName = Path.GetFileNameWithoutExtension(appName);
            // Drops any folder part so the catalogue is always looked up in `directoryName`.
            appName = Path.GetFileName(appName);
            string FileName = Path.Combine(directoryName, appName) + ".xml";
            try
            {
                if (!File.Exists(FileName))
                {
                    XmlSerializer serializer = new XmlSerializer(
                        typeof(UpdateApplication));
                    var localFileStream = File.CreateText(FileName);
                    r = new UpdateApplication()
                    {
                        Name = appName,
                        DirectoryOnServer = "",
                        Aplication = new ApplicationFile()
                    };
                    r.Aplication.Name = appName + ".EXE";
                    r.MaxDBVersion = GetAppDBVersion();
                    serializer.Serialize(localFileStream, r);
                    localFileStream.Close();
                }
                using (var tr = File.OpenRead(FileName))
                {
                    r = (UpdateApplication)(
                    new XmlSerializer(typeof(UpdateApplication))).Deserialize(tr);

                }
                               
            }
            catch (Exception ex)
            {
                Report("Erro:" + ex.ToString());
            }
            return r;
        }

        private static string GetAppDBVersion()
        {
            string[] Splits = System.Windows.Forms.Application.ProductVersion.Split('.');
            return Splits[1] + "." + Splits[2];

        }

        public static void Report(String Message)
        {
            Log(Message);
        }

        private static void ReportDelete()
        {
            LogDelete();
        }

        /// <summary>
        /// Only raises the event; nothing is logged here.
        /// </summary>
        private void ReportProgress(String Message, int percent)
        {
            if (OnReportProgress != null)
            {
                OnReportProgress(Message, percent);
            }
        }

        /// <summary>
        /// Deletes the log only once it exceeds 1,000,000 bytes; a missing file or any error leaves
        /// things as they are.
        /// </summary>
        public static void ClearLog()
        {
            try
            {
                FileInfo fi = new FileInfo(LogFileName);
                if (!fi.Exists || fi.Length <= 1000000) return;
                File.Delete(LogFileName);
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Uses the folder of the assembly containing this class, which can differ from the
        /// entry-assembly folder used for updates.
        /// </summary>
        public static string LogFileName
        {
            get
            {
                return Path.Combine(
                            Path.GetDirectoryName(
                            Assembly
                                   .GetExecutingAssembly()
                                   .Location), "Update.log");
            }
        }

        /// <summary>
        /// write the string message to the log file
        /// </summary>
        public static void Log(string p)
        {
            try
            {
                // Writes one timestamped line per call in append mode; every error, such as a
                // locked file, is swallowed.
                if (!File.Exists(LogFileName)) File.Create(LogFileName).Close();
                using (StreamWriter sw = new StreamWriter(LogFileName, true))
                {
                    sw.WriteLine(DateTime.Now.ToString() + " - " + p);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogDelete()
        {
            try
            {
                if (!File.Exists(LogFileName)) return;
                File.Delete(LogFileName);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns "&lt;column 3&gt;.&lt;column 2&gt;" from the first row of `corVersao_LoadLast`,
        /// or "" when there is no row or any error occurs. `DatabaseHelper` runs the single name as
        /// a stored procedure on the SqlServer provider.
        /// </summary>
        public static string GetDBVersion(string app, string ConnString)
        {
            string retorno = "";
            try
            {
                UpdateClient.Log("GetDBVersion Start");

                DatabaseHelper vDatabase = new DatabaseHelper(ConnString);
                System.Data.Common.DbDataReader vDataReader = vDatabase.ExecuteReader("corVersao_LoadLast");

                if (vDataReader.Read())
                {
                    // Both columns are read with `GetString`, so a non-string value throws and the
                    // result is "".
                    retorno = vDataReader.GetString(3) + "." + vDataReader.GetString(2);
                }
            }
            catch (Exception e)
            {
                UpdateClient.Log("GetDBVersion Fail:" + e.ToString());
            }
            UpdateClient.Log("GetDBVersion " + retorno);
            return retorno;
        }

        public static string GetAppConnectionString1()
        {
            return Assembly.GetEntryAssembly().Location;
        }

        /// <summary>
        /// Returns the shared static connection string whatever `Name` is.
        /// </summary>
        public static string GetAppConnectionString(string Name)
        {
            return _connectionString;
        }

        /// <summary>
        /// Copies each listed file from the cache over the app-folder file, first renaming the
        /// existing file to .UPD. The first failure stops the loop, sets `LocalTransferFail` and
        /// leaves the files already copied in place; `RollBack` restores them from the backup.
        /// </summary>
        public bool MoveFromCache()
        {
            try
            {
                Report("Replacing files.");
                for (int i = 0; i < _FilesToUpdate.Count; i++)
                {
                    ReportProgress("Replacing file: " + _FilesToUpdate[i].Name, (int)((double)(100 * i) / _FilesToUpdate.Count));
                    if (BelongsToUpdater(_FilesToUpdate[i])) continue;
                    string AppFileName = PathInFolder(_AppFolder, _FilesToUpdate[i].Name);
                    string CacheFileName = PathInFolder(_CacheFolder, _FilesToUpdate[i].Name);
                    if (File.Exists(AppFileName)) Ghost(AppFileName);
                    
                    File.Copy(CacheFileName,
                              AppFileName, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                _UpdateClientState = UpdateClientState.LocalTransferFail;
                Report("Error:" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Must run before `MoveFromCache` so `RollBack` has copies. It empties and recreates the
        /// backup folder each time, then copies the app-folder version of each listed file; files
        /// missing from the app folder are logged and skipped.
        /// </summary>
        public bool Backup()
        {
            try
            {
                Report("Performing Backup.");
                if (Directory.Exists(_BackupFolder)) Directory.Delete(_BackupFolder, true);
                Directory.CreateDirectory(_BackupFolder);
                for (int i = 0; i < _FilesToUpdate.Count; i++)
                {
                    if (!BelongsToUpdater(_FilesToUpdate[i]))
                    {
                        string BaseFile = PathInFolder(_AppFolder, _FilesToUpdate[i].Name);
                        string BackupFile = PathInFolder(_BackupFolder, _FilesToUpdate[i].Name);
                        ReportProgress("Backing up: " + _FilesToUpdate[i].Name, (int) (
                            (double)(100 * i) / _FilesToUpdate.Count));
                        if (File.Exists(BaseFile)) File.Copy(BaseFile, BackupFile, true);
                        else Report("Does not exist:" + BaseFile);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _UpdateClientState = UpdateClientState.BackupFail;
                Report("Erro:" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies each backed-up file back over the app folder; the .UPD renames made during the
        /// move are not undone here.
        /// </summary>
        public bool RollBack()
        {
            try
            {
                Report("Rool Back");
                for (int i = 0; i < _FilesToUpdate.Count; i++)
                {
                    if (!BelongsToUpdater(_FilesToUpdate[i]))
                    {
                        string BaseFile = PathInFolder(_AppFolder, _FilesToUpdate[i].Name);
                        string BackupFile = PathInFolder(_BackupFolder, _FilesToUpdate[i].Name);
                        if (File.Exists(BackupFile)) File.Copy(BackupFile, BaseFile, true);
                        else Report("Does not exist:" + BackupFile);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _UpdateClientState = UpdateClientState.RestoreFail;
                Report("Error:" + ex.ToString());
                return false;
            }
        }

        private void CloseApp()
        {
            if (OnCloseApp != null) OnCloseApp();
        }

        /// <summary>
        /// Both paths pass the single argument "False": as a service start argument, or as the
        /// command line of "&lt;name&gt;.exe" in the running executable's folder.
        /// </summary>
        public static void StartApplication(string name, bool service)
        {
            if (service) StartAppService(name);
            else StartAppForms(name);
        }
        private static void StartAppForms(string name)
        {
            name = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), name + ".exe");
            Report("Starting the application. " + name);
            Process.Start(name, "False");
        }

        private static void StartAppService(string name)
        {
            Report("Starting the service." + name);
            ServiceController controller = new ServiceController(name);
            controller.Start(new string[] { "False" });
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Read after a false result to learn which step failed.
        /// </summary>
        public UpdateClientState UpdateClientState
        {
            get
            {
                return _UpdateClientState;
            }
        }

        public UpdateApplication Aplicacao
        {
            get { return _Aplicacao; }
            set { _Aplicacao = value; }
        }
        
        public String CacheFolder
        {
            get { return _CacheFolder; }
            set { _CacheFolder = value; }
        }

        public String BackupFolder
        {
            get { return _BackupFolder; }
            set { _BackupFolder = value; }
        }

        public String AppFolder
        {
            get { return _AppFolder; }
            set { _AppFolder = value; }
        }

        /// <summary>
        /// An empty folder setting skips creation; an existing folder is reused, keeping earlier
        /// cached files.
        /// </summary>
        private void CreateCache()
        {
            if (_CacheFolder == "") return;
            if (Directory.Exists(_CacheFolder)) return;
            Directory.CreateDirectory(_CacheFolder);
        }

        public static string GetAppFolder()
        {
            return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }

        public static string GetAppName()
        {
            return Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
        }

        public static string GetAppFileName()
        {
            return Path.GetFileName(Assembly.GetEntryAssembly().Location);
        }

        /// <summary>
        /// Forwards the download's user state text and percentage to `OnDownloadProgress`
        /// subscribers.
        /// </summary>
        private void Client_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            if (OnDownloadProgress != null)
                OnDownloadProgress(e.UserState.ToString(), e.ProgressPercentage);
        }

        #endregion Properties

    }

    /// <summary>
    /// The integer values (0 and 1) are what `GetUpdates` writes to the updater's command line.
    /// </summary>
    public enum UpdateType
    {
        AllFile,
        NewerFiles,
    }

    public  enum Mode
    {
        Verbose,
        Quiet,
    }

    /// <summary>
    /// Only `Success` lets `GetUpdates` continue; every other value records the last step that
    /// failed.
    /// </summary>
    public enum UpdateClientState
    {
        Error,
        BackupFail,RestoreFail,ContentToServerFail,FailToGetFile,LocalTransferFail,FailGetLocalApplicationInfo,NoUpdatesFound,BasDbVersion,IsInUpdate,Success
    }
}
