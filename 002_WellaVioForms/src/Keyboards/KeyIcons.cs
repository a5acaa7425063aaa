using System.Drawing;

namespace WellaVio.Forms.Keyboards
{
    /// <summary>
    /// Placeholder for the keypads' key icons (clear, OK, cancel, switch), whose images are not
    /// part of the sources: a blank 32 px icon, so the keys show their text only.
    /// </summary>
    internal static class KeyIcons
    {
        internal static readonly Icon Blank = Icon.FromHandle(new Bitmap(32, 32).GetHicon());
    }
}
