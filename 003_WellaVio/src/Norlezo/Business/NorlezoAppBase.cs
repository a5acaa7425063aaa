using System;
using System.IO;
using System.Windows.Forms;
using WellaVio.Applications;
using WellaVio.Applications.Infos;
using WellaVio.Business.Config.Operators;
using WellaVio.Data;
using WellaVio.Forms.Msgboxs;
using WellaVio.Forms.Norlezo;
using WellaVio.Licences;
using WellaVio.Net.Frames;
using WellaVio.Net.NorlezoServer;
using WellaVio.Types.Enums;
using WellaVio.Types.Enums2;
using App = WellaVio.Norlezo.Application.Application;

namespace WellaVio.Norlezo.Business
{
    /// <summary>
    /// The desktop program: splash, login and main form, its database (NorlezoDB, from the app
    /// config), the application server (AppClient) and the app config it writes when there is none.
    /// </summary>
    public class NorlezoAppBase : bgApplicationBase, IbgAppForms, IbgAppDatabase, IAppbgSrvClient, IbgAppConfig
    {
        /// <summary>Placeholder for the secret the passwords are calculated from.</summary>
        private const string PasswordKey = "PPASS_PLACEHOLDER";

        private readonly ApplicationTypes _type;

        public NorlezoAppBase(ApplicationTypes type)
        {
            _type = type;
        }

        public static new NorlezoAppBase Instance => bgApplicationBase.Instance as NorlezoAppBase;

        public static new NorlezoDB Database => Instance == null ? null : (NorlezoDB)((bgApplicationBase)Instance).Database;

        /// <summary>The program's own brand: the UNI_ splash images.</summary>
        public bool IsNorlezo => Sistema == SystemTypes.NorlezoGestor;

        public event App.DDatabaseConnectionError OnDatabaseConnectionError;
        public event App.DServerUpdating OnServerUpdating;
        public event App.DCreateAppConfig OnCreateAppConfig;

        protected override bgConfigBase CreateConfig() => new NorlezoConfig(this);
        protected override bgAplicationInfo CreateInfo() => new NorlezoInfo(this);

        public override string Ppass => PasswordKey;
        public override string Name => new App(_type).GetAppName();
        public override SystemTypes Sistema => SystemTypes.NorlezoGestor;
        public override int Aplicacao => (int)_type;
        public override string SysID => Info.Licenca.SysID;
        public override string NomeRegisto => Info.Licenca.Name;
        public override int TempoDuplaPassagem => 0;

        public override ConnectConnectionResponse GetConnectPermission(string NomeMaquina, int aplicacaotipo, long operador, long EntidadeID)
            => _server.GetConnectPermission(NomeMaquina, aplicacaotipo, operador, EntidadeID);

        public override void GetCloseConnection(string nome) => _server.CloseConnection(nome);

        /// <summary>The app config names the database.</summary>
        protected override bool TestAppConfig() => !string.IsNullOrEmpty(_config.GetValueFromAppConfig("DBserver"));

        public override string getComputerName(long id) => Info.Computer != null && Info.Computer.ID == id ? Info.ComputerName : "";
        public override string getAplicationName(long id) => Info.Application.ID == id ? Name : "";

        public override string getOperatorName(long id)
        {
            Operator op = new Operator(Database);
            return op.Select(id) ? op.Name : "";
        }

        /// <summary>The update from the update server: a wait box while it runs.</summary>
        public override void BeforeUpdate() => OnServerUpdating?.Invoke(true);
        public override void AfterUpdate(string nome) => OnServerUpdating?.Invoke(false);

        #region IbgAppForms

        public Form GetFormSplash() => new frmSplash(_type, DoUpdate);
        public Form GetFormLogin() => new frmLogin(_type);
        public Form GetFormMain() => new Form { Text = Name, StartPosition = FormStartPosition.CenterScreen };
        public void DuringSplash() => (SplashForm as frmSplash)?.RaiseDuringSplash();
        public string SecurityName => Name;

        /// <summary>
        /// "1|" the database (OnDatabaseConnectionError when the splash listens), "3|" the server:
        /// true to try again.
        /// </summary>
        public bool ShowError(string msg, bool retry)
        {
            int bar = msg.IndexOf('|');
            if (msg.StartsWith("1|") && OnDatabaseConnectionError != null) return OnDatabaseConnectionError();
            if (bar > 0) return frmDBReconnect.Run(msg.Substring(bar + 1));
            return MsgBox.Go(MsgType.Error, msg, retry ? MsgBots.Retry | MsgBots.Cancel : MsgBots.Ok) == DialogResult.Retry;
        }

        #endregion

        #region IbgAppDatabase

        public IDBBase CreateDatabase() => new NorlezoDB();
        public IDBBase MyDb => base.Database;
        public IbgDatabase MyDatabase => base.Database.bgDatabase;

        /// <summary>The update server (app config UpdateURL, UpdateUID); none, no update.</summary>
        public FrameUpdateServerConnection2 GetUpdateConnectionString2()
        {
            string url = _config.GetValueFromAppConfig("UpdateURL");
            return string.IsNullOrEmpty(url) ? null : new FrameUpdateServerConnection2(url, _config.GetValueFromAppConfig("UpdateUID"));
        }

        #endregion

        /// <summary>The application server of the app config (AppServer, AppServerPort).</summary>
        public AppClient CreateServer(bgApplicationBase app)
            => new AppClient(app._config.GetValueFromAppConfig("AppServer"), app._config.GetValueFromAppConfig<int>("AppServerPort"));

        /// <summary>
        /// Asks the settings (frmCreateAppConfig); with the splash shown, through its
        /// OnCreateAppConfig, which writes the file itself.
        /// </summary>
        public void CreateAppConfig(StreamWriter w)
        {
            if (OnCreateAppConfig == null)
            {
                frmCreateAppConfig.Run(w, Sistema, false, Services.SmartAddons);
                return;
            }
            string file = ((FileStream)w.BaseStream).Name;
            w.Close();
            OnCreateAppConfig(file);
        }
    }

    /// <summary>
    /// The program's database, named NORLEZODB in the app config (the provider of the
    /// connection string of that name; server, database, user and password in appSettings).
    /// </summary>
    public class NorlezoDB : DBBase<NorlezoDB>
    {
        public NorlezoDB() : base("NORLEZODB") { }

        protected override DBPropertiesProvider<NorlezoDB> GetPropertiesProvider(DBBase<NorlezoDB> db) => new DBPropertiesProvider<NorlezoDB>((NorlezoDB)db);

        protected override DBConnectionStringResponse GetConnectionString() => bgApplicationBase.Config.GetConnectionFromAppConfig(Name);

        /// <summary>The application's OnRetry decides (the splash: try again).</summary>
        public override bool AskForRetry() => bgApplicationBase.Instance.RaiseRetry(RetryType.SQLServerOff.ToString());

        public override void RaiseRetrySuccess() => bgApplicationBase.Log("Database connection restored");

        public override bool TestDBConnection()
        {
            try
            {
                using (System.Data.Common.DbConnection c = bgDatabase.CreateConnection())
                    c.Open();
                return true;
            }
            catch (Exception ex)
            {
                bgApplicationBase.Log(ex.Message);
                return false;
            }
        }

        public override DateTime GetNow() => Convert.ToDateTime(bgDatabase.ExecuteScalar("NorlezoDB_GetNow"));
        public override long GetPC() => bgApplicationBase.Info.Computer == null ? 0 : bgApplicationBase.Info.Computer.ID;
        public override long GetUSR() => bgApplicationBase.GetOperadorID();
    }

    public class NorlezoConfig : bgConfigBase
    {
        public NorlezoConfig(bgApplicationBase app) : base(app) { }

        public override bool NeedAppConfig => true;

        public override WellaVio.Applications.Configs.ParameterClass CreateParameters() => new NorlezoParams();
    }

    /// <summary>
    /// The program's parameters (bgAppParams).
    /// </summary>
    public class NorlezoParams : WellaVio.Applications.Configs.ParameterClass
    {
        public bool AutenticacaoUA { get; set; }
        /// <summary>Passwords are checked by LDAP: they never expire here.</summary>
        public bool LDAPUsa { get; set; }
        /// <summary>Running in the debugger: the splash events' exceptions are not caught.</summary>
        public bool VisualStudio { get; set; }
        public bool AutoLogin { get; set; }
    }

    public class NorlezoInfo : bgAplicationInfo
    {
        public NorlezoInfo(bgApplicationBase app) : base(app) { }

        protected override IApplicationBase GetApplication()
            => new ApplicationBase { ID = _app.Aplicacao, Name = _app.Name, Type = _app.Aplicacao, Version = Version };
    }
}
