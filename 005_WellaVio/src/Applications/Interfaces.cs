using System;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;
using WellaVio.Data;
using WellaVio.Net.Frames;
using WellaVio.Net.NorlezoServer;

namespace WellaVio.Applications
{
    /// <summary>
    /// A windowed application: Run shows the splash (or the main form when there is none), then
    /// the login and the main form.
    /// </summary>
    public interface IbgAppForms
    {
        /// <summary>The splash form (an IfrmSplash), or null for none.</summary>
        Form GetFormSplash();
        /// <summary>The login form, or null to go straight to the main form.</summary>
        Form GetFormLogin();
        Form GetFormMain();
        void DuringSplash();
        /// <summary>Shows an error ("1|" database, "3|" server); true means retry/continue.</summary>
        bool ShowError(string msg, bool retry);
        string SecurityName { get; }
    }

    public interface IfrmSplash
    {
        string Info { get; set; }
        DialogResult ShowDialog();
        void Close();
        void Hide();
        event EventHandler Shown;
    }

    public interface IbgService
    {
        ServiceBase CreateServiceBase();
    }

    public interface IbgConsole { }

    public interface IbgTester { }

    public interface IbgAppConfig
    {
        /// <summary>Writes a new application configuration file.</summary>
        void CreateAppConfig(StreamWriter w);
    }

    public interface IbgAppDatabase
    {
        IDBBase CreateDatabase();
        FrameUpdateServerConnection2 GetUpdateConnectionString2();
        IDBBase MyDb { get; }
        IbgDatabase MyDatabase { get; }
    }

    /// <summary>A database application whose start waits until the database answers.</summary>
    public interface IbgConnectionDB : IbgAppDatabase { }

    public interface IAppbgSrvClient
    {
        AppClient CreateServer(bgApplicationBase app);
    }

    public enum AplicationTypes
    {
        TestCenter = 20,
        COT,
        Accounting,
        Backoffice,
        Moneys,
        ConfigTool,
    }
}
