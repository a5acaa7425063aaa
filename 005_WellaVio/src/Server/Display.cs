/*
 * Offers ClearScreen and two single-line write methods, all with empty bodies.
 */
using System.Drawing.Printing;

namespace WellaVio.Server
{
    public class Display
    {
        public void ClearScreen()
        {
        }

        public void WriteLine1(string msg)
        {
        }

        public void WriteLine2(string msg)
        {
        }
    }
}
