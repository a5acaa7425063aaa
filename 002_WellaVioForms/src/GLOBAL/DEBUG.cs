/*
 * Keeps two global switches, NoErrorsCatch and DeleteLocked, both true until code sets them
 * through the static properties.
 */
using WellaVio.Forms;
using WellaVio.Forms.Msgboxs;
using System.Windows.Forms;


namespace WellaVio.Forms.GLOBAL
{
    public static class DEBUG
    {
        private static bool _noErrorsCatch = true;
        public static bool NoErrorsCatch { get => _noErrorsCatch; set => _noErrorsCatch = value; }
        private static bool _deleteLocked = true;
        public static bool DeleteLocked { get => _deleteLocked; set => _deleteLocked = value; }
    }
}
