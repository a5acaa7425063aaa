/*
 * Plain GroupBox for the newer forms; the second constructor registers it with a component
 * container.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace WellaVio.Forms.NewForms.CommonControls
{
    public class CGroupBox : GroupBox
    {
        public CGroupBox() { }

        public CGroupBox(IContainer container) => container.Add(this);
    }
}
