using System.Windows.Forms;
using WellaVio.Applications;
using WellaVio.Applications.Infos;
using WellaVio.Business.Config.Operators;
using WellaVio.Business.Users;
using WellaVio.Norlezo.Business;

namespace WellaVio.Business
{
    /// <summary>
    /// The running application (NorlezoAppBase.Instance) as the forms see it.
    /// </summary>
    public static class bgApplication
    {
        public delegate void DSetPassword(User user);

        /// <summary>
        /// A password typed at the login does not meet the length rule (9 characters, 13 for the
        /// administrator, who comes as null): a new one must be set.
        /// </summary>
        public static event DSetPassword OnSetPassword;

        public static Form MainForm { get; set; }

        public static IApplicationBase Aplicacao => bgApplicationBase.Info.Application;

        /// <summary>
        /// The operator logged in (Info.Operator); null for none or a built-in login.
        /// </summary>
        public static Operator Operator
        {
            get => bgApplicationBase.Info.Operator as Operator;
            set => bgApplicationBase.Info.Operator = value;
        }

        public static NorlezoParams Params => (NorlezoParams)bgApplicationBase.Config.Params;

        /// <summary>
        /// The built-in "admin" login: the code's alternative password (S_altpass). It logs in
        /// without a stored operator.
        /// </summary>
        public static bool AdmLogin(string password)
        {
            if (password != bgApplicationBase.S_altpass) return false;
            Login(null, password);
            return true;
        }

        /// <summary>
        /// The built-in "wellavio" login, against the same stored password.
        /// </summary>
        public static bool WellaVioLogin(string password)
        {
            if (password != bgApplicationBase.S_altpass) return false;
            Operator = null;
            return true;
        }

        /// <summary>
        /// After an automatic login the operator the login found becomes the application's.
        /// </summary>
        public static void SetOperator2(bool autoLogin)
        {
            if (autoLogin) Operator = WellaVio.Forms.Norlezo.frmLogin.Operator;
        }

        public static void DoEvents() => bgApplicationBase.DoEvents();

        /// <summary>
        /// The operator (null: the administrator) logs in with password.
        /// </summary>
        internal static void Login(Operator op, string password)
        {
            Operator = op;
            if (password.Length < (op == null ? 13 : 9) && OnSetPassword != null)
                OnSetPassword(op == null ? null : op.User);
        }
    }
}
