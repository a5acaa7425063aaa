/*
 * A WebBrowser subclass that adds no members or behavior of its own.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace WellaVio.Forms.Common
{
    public class bgWebBrowser : WebBrowser
    {

    }
}
