/*
 * Holds one shared Form reference, MainForm, through a static property.
 */
using System.Windows.Forms;

namespace WellaVio.Forms.GLOBAL
{
    public static class GLOBAL
    {

        private static Form _mainForm;
        public static Form MainForm { get => _mainForm; set => _mainForm = value; }

    }
}
