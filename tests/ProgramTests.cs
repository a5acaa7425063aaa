using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WellaVio.Applications;
using WellaVio.Business;
using WellaVio.Business.Users;
using WellaVio.Forms.Norlezo;
using Xunit;

namespace WellaVio.Tests
{
    /// <summary>
    /// P1, the desktop program (003 Program.Main: NorlezoAppBase of type Gestor). Its start ends at the
    /// connect permission, which the application server (a licence) refuses; these steps come after it.
    /// </summary>
    [Collection("bgApplicationBase")]
    public class ProgramTests
    {
        [Fact]
        public void BehindTheConnectPermission_DuringSplashLoginMainFormAndStop()
        {
            FormsApp app = new FormsApp();
            User user = FormsTests.NewUser("p1", "segredo123");
            bool during = false;
            string mainTitle = null;
            Exception failure = null;
            frmSplash.DOnDuringSplash onDuring = () => during = true;
            frmSplash.OnDuringSplash += onDuring;
            // On a thread of its own: the Application.Exit of the stop ends only that thread's loops.
            Thread ui = new Thread(() =>
            {
                try
                {
                    Form splash = app.GetFormSplash();
                    // As DoRun_Forms holds it while the splash runs.
                    typeof(bgApplicationBase).GetField("_formSplash", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app, splash);
                    splash.Show();
                    app.DuringSplash();
                    splash.Hide();
                    Assert.Equal(DialogResult.OK, Ui.Drive(() => app.GetFormLogin().ShowDialog(), Ui.On<frmLogin>(FormsTests.LogIn(user.Login, "segredo123"))));
                    Ui.Drive(() => app.GetFormMain().ShowDialog(), Ui.On<Form>(f => { mainTitle = f.Text; f.Close(); }));
                    bgApplicationBase.Stop();
                    Assert.True(splash.IsDisposed);
                }
                catch (Exception ex) { failure = ex; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            try { Assert.True(ui.Join(60000)); }
            finally { frmSplash.OnDuringSplash -= onDuring; bgApplicationBase.Closing = false; }

            Assert.Null(failure);
            Assert.True(during);
            Assert.Equal(user.ID, bgApplication.Operator.User.ID);
            Assert.Equal("WellaVio - Gestor", mainTitle);
        }
    }
}
