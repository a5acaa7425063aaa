using System.Windows.Forms;

namespace WellaVio.Forms
{
    /// <summary>
    /// Base of the application's own forms, opened centred on the screen.
    /// </summary>
    public class FormBase : Form
    {
        public FormBase()
        {
            StartPosition = FormStartPosition.CenterScreen;
        }
    }

    /// <summary>
    /// Base of the framework's list and selection forms.
    /// </summary>
    public class FormBGBase : FormBase
    {
    }
}
