/*
 * A Button sized 20 by 20 by default; the second constructor also adds it to the given container,
 * whose disposal then disposes the button.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace WellaVio.Forms.Common
{
    public class bgSpeedButton : Button
    {
        public bgSpeedButton()
            : base()
        {
            this.InitializeComponent();
        }

        public bgSpeedButton(IContainer container)
        {
            container.Add(this);
            this.InitializeComponent();
        }

        void InitializeComponent()
        {
            Size = new Size(20, 20);
        }
       
    }
}
