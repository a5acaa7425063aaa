using System.ComponentModel;
using System.Diagnostics;

namespace WellaVio.Forms
{
    /// <summary>
    /// Facts about the process the controls run in.
    /// </summary>
    public static class bgEnv
    {
        /// <summary>
        /// True inside the forms designer (design-time licence context or the devenv process).
        /// </summary>
        public static bool InDesignMode { get; } =
            LicenseManager.UsageMode == LicenseUsageMode.Designtime
            || Process.GetCurrentProcess().ProcessName.ToLowerInvariant() == "devenv";
    }
}
