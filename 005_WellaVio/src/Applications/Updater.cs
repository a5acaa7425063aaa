using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Diagnostics;

using WellaVio.Net.Frames;
using WellaVio.ApplicationUpdate;

using WellaVio.Strings;


namespace WellaVio.Applications
{
    /// <summary>
    /// Runs the automatic update at start-up and then polls the update table once a minute.
    /// </summary>
    public class Updater
    {
        private const string UpdateApplicationID = "<update-application-id>";

        /// <summary>
        /// 60000 ms; the timer is enabled only at the end of AutoUpdate.
        /// </summary>
        System.Timers.Timer timerCheckUpdateAvialable = new System.Timers.Timer(60000);
        private bgApplicationBase _app;

        public Updater(bgApplicationBase app)
        {
            _app = app;
            timerCheckUpdateAvialable.Elapsed += new System.Timers.ElapsedEventHandler(timerCheckUpdateAvialable_Elapsed);
        }

        /// <summary>
        /// Allowns the updater to be made dynamically
        /// </summary>
        /// <returns>If some update was made</returns>
        public bool AutoUpdate()
        {
            // Only applications that implement IbgAppDatabase can update. Any exception from the
            // update itself is swallowed, yet the timer is still started and the database version
            // still checked.
            UpdateClient upd = null;
            bool Atualizou = false; 

            try
            {
                if (!(_app is IbgAppDatabase))
                    return false;

                bgApplicationBase.RaiseProgress(bgResources.strAutomaticUpdate);

                UpdateClient.ClearLog();

                FrameUpdateServerConnection2 connection= null;
                
                connection = (_app as IbgAppDatabase).GetUpdateConnectionString2() ?? (_app as IbgAppDatabase).GetUpdateConnectionString2();

                if (connection == null)
                    return false;

                string temp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                UpdateClient.EvReport += new UpdateClient.ReportDelegate(UpdateClient_EvReport);
                // Inicializar o cliente de Atualizações, indicando um URL do serviço de Updates
                upd = new UpdateClient(connection.Url, connection.EstablishmentUpdateUID,
                    UpdateClient.GetLocalApplicationInfo(), _app.Database.ConnectionString);

                // Indica o método que deve tratar alterações no procedimento de Update
                // Este método recebe em string a ação realizada e um valor inteiro com a percentagem da obra.
                upd.OnReportProgress += new UpdateClient.ProgressDelegate(upd_OnReportProgress);

                // Indica o método que deve tratar o pedido de fecho da aplicação para realizar um update
                upd.OnCloseApp += new UpdateClient.CloseAppDelegate(upd_OnCloseApp);

                // Verifica se tem atualizações disponíveis
                if (_app is IbgService)
                {
                    // Services update without prompts; interactive applications show progress.
                    Atualizou = upd.GetUpdates(Mode.Quiet, true);
                }
                else
                    Atualizou = upd.GetUpdates(Mode.Verbose, false);

            }
            catch (Exception)
            {
            }

            timerCheckUpdateAvialable.Enabled = true;

            // Skipped when the client could not be created. An incompatible database stops the
            // application and throws, so this method does not return normally in that case.
            if (upd != null && !upd.GetCanRanWithThisDBLocal())
            {
                bgApplicationBase.RaiseProgress(string.Format(bgResources.IncorrectBDVersion, UpdateClient.GetDBVersion(_app.Name, _app.Database.ConnectionString), UpdateClient.GetLocalDbVersion()));
                if (bgApplicationBase.Instance is IbgAppForms)
                    (bgApplicationBase.Instance as IbgAppForms).ShowError(string.Format("Incorrect database version (4)"), false);

                bgApplicationBase.Log("Incorrect database version", System.Diagnostics.EventLogEntryType.Error);

                Atualizou = true;

                bgApplicationBase.Stop();

                throw new Exception(bgResources.IncorrectBDVersion);
            }


            return Atualizou;
        }

        /// <summary>
        /// Checks the update table for a newer version of this application. The timer is off while
        /// the check runs so a slow query or update cannot overlap the next tick, and finally turns
        /// it back on.
        /// </summary>
        void timerCheckUpdateAvialable_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            System.Data.Common.DbDataReader Reader = null;
            try
            {
                timerCheckUpdateAvialable.Enabled = false;
                DatabaseHelper _Database = new DatabaseHelper(UpdateClient._connectionString);

                // Verificar se a versão mais atualizada para o software atual tem uma versão superior ao atual.
                // Desta forma a aplicação pode exigir uma atualização e realizar essa atualização caso exista uma verão dísponivel
                Reader = _Database.ExecuteReader("SELECT AppID,Versao from tblUpdatesDisponiveis \r\n" +
                                                 "where deleted=0 and CanUpdate=1 order by data asc");
                while (Reader.Read())
                {
                    string appID = Reader.GetString(0);
                    string newVersion = Reader.GetString(1);

                    // Rows for other applications are ignored; rows are read oldest first and each
                    // matching one is compared.
                    if (appID == UpdateApplicationID)
                    {
                        Version local_version = Assembly.GetEntryAssembly().GetName().Version;
                        // Versao must have four numeric parts. Fewer raise
                        // IndexOutOfRangeException and a non-number raises FormatException; either
                        // leaves the handler after finally runs.
                        int[] AppCurrentVersion = Array.ConvertAll<string, int>(
                            newVersion.Split('.'),
                            delegate (string p) { return int.Parse(p); });

                        if (AppCurrentVersion[0] > local_version.Major ||
                            AppCurrentVersion[0] == local_version.Major && AppCurrentVersion[1] > local_version.Minor ||
                            AppCurrentVersion[0] == local_version.Major && AppCurrentVersion[1] == local_version.Minor && AppCurrentVersion[2] > local_version.Build ||
                            AppCurrentVersion[0] == local_version.Major && AppCurrentVersion[1] == local_version.Minor && AppCurrentVersion[2] == local_version.Build && AppCurrentVersion[3] > local_version.Revision)
                        {
                            // Stops only when something was actually installed.
                            if (AutoUpdate())
                                bgApplicationBase.Stop();
                        }
                    }
                }
            }
            finally
            {
                // The reader holds the connection (DatabaseHelper closes it with the reader).
                if (Reader != null) Reader.Close();
                timerCheckUpdateAvialable.Enabled = true;
            }
        }

        void UpdateClient_EvReport(string Message)
        {
            UpdateClient.Log(Message);
        }

        /// <summary>
        /// Regista o progresso reportado pelo cliente de atualizações
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="Percent"></param>
        private void upd_OnReportProgress(string Message, int Percent)
        {
            UpdateClient.Log(Message);
        }

        /// <summary>
        /// Método para respoder ao pedido de fecho do programa por programa de atualização
        /// </summary>
        private void upd_OnCloseApp()
        {
            _app.RaiseCloseApplication();
        }
    }
}
