using System.Windows.Forms;

namespace WellaVio.Forms.Norlezo
{
    /// <summary>
    /// Opened by the login's "Forgot: Password" link.
    /// </summary>
    public class forgot : Form
    {
        public forgot()
        {
            Text = "Forgot password";
            StartPosition = FormStartPosition.CenterScreen;
        }
    }

    /// <summary>
    /// Opened by the login's "Forgot: Username" link.
    /// </summary>
    public class forgot_username : Form
    {
        public forgot_username()
        {
            Text = "Forgot username";
            StartPosition = FormStartPosition.CenterScreen;
        }
    }

    /// <summary>
    /// Opened by the login's "Haven't an account yet? Click here" link.
    /// </summary>
    public class signupForm : Form
    {
        public signupForm()
        {
            Text = "Sign up";
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
