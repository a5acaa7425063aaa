/*
 * A standard GroupBox that adds one settable flag, DoNotTranslate.
 */
using System.Windows.Forms;

namespace WellaVio.Forms.Containers
{
    public class bgGroupBox : GroupBox
    {
        public bool DoNotTranslate { get; set; }
    }
}
