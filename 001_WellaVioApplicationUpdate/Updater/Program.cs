using System;
using System.Diagnostics;

namespace WellaVio.ApplicationUpdate
{
    /// <summary>
    /// Updater.exe: UpdateClient.GetUpdates starts it with the ArgsPosition6 arguments
    /// (UpdateType AppName URL Mode "connString" isService EUID New); ArgsPosition7 (with a port) is
    /// the older layout. It replaces the application's files and starts the application again.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            bool old = args.Length > 7 && args[7] != "New";
            string app = args[ArgsPosition6.Application];
            foreach (Process p in Process.GetProcessesByName(app)) p.WaitForExit();
            UpdateApplication local = UpdateClient.GetLocalApplicationInfo(UpdateClient.GetAppFolder(), app);
            UpdateClient upd = old
                ? new UpdateClient(args[ArgsPosition7.Server], int.Parse(args[ArgsPosition7.Port]), local, args[ArgsPosition7.ConnectionString])
                : new UpdateClient(args[ArgsPosition6.Server], args[ArgsPosition6.EUID], local, args[ArgsPosition6.ConnectionString]);
            if (args[old ? ArgsPosition7.Mode : ArgsPosition6.Mode] == ((int)Mode.Verbose).ToString())
                upd.OnReportProgress += (message, percent) => Console.WriteLine(message);
            try
            {
                bool r = args[ArgsPosition6.UpdateType] == ((int)UpdateType.AllFile).ToString() ? upd.GetAllFiles() : upd.GetNewerFiles();
                if (r && upd.Backup())
                {
                    // The server's catalogue becomes the local one, so the next start finds no update.
                    if (upd.MoveFromCache()) upd.GetFile(app + ".xml", upd.AppFolder);
                    else upd.RollBack();
                }
            }
            finally
            {
                upd.UpdateEnd();
                UpdateClient.StartApplication(app, args[old ? ArgsPosition7.IsService : ArgsPosition6.IsService] == "1");
            }
        }
    }
}
