using System;
using System.ComponentModel;
using WellaVio.Forms.Common;

namespace WellaVio.Forms.NewForms.CommonControls
{
    /// <summary>
    /// bgButton with a chosen icon size that can turn itself off while its click runs.
    /// </summary>
    public class CButton : bgButton
    {
        public CButton() { }

        public CButton(IContainer container) => container.Add(this);

        /// <summary>
        /// When true, a click cannot be repeated until its handlers have returned.
        /// </summary>
        public bool AutoDisable { get; set; }

        public int iconeSize
        {
            get { return iconSize; }
            set { iconSize = value; Icone = Icone; }
        }

        protected override void OnClick(EventArgs e)
        {
            if (!AutoDisable)
            {
                base.OnClick(e);
                return;
            }
            Enabled = false;
            try { base.OnClick(e); }
            finally { Enabled = true; }
        }
    }
}
