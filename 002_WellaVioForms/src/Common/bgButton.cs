using System;
using System.Drawing;
using System.Windows.Forms;
using WellaVio.Applications;
using WellaVio.Forms.NewForms;
using WellaVio.Types.Enums;

namespace WellaVio.Forms.Common
{
    /// <summary>
    /// Button of the framework: an icon drawn from Icone, a look (Formato), a role (Tipo), an
    /// optional shortcut caption and a permission check against the application's security.
    /// </summary>
    public class bgButton : Button
    {
        public enum Formatos { Standard, Normal, Padrão, Formato1, Quadrado_75 }
        public enum Tipos { none, Empty, Base, Default, Ok, Cancel, Confirmar }

        private Icon _icone;
        private Formatos _formato = Formatos.Standard;
        private bool _enabled2 = true;
        protected int iconSize = 16;

        public bool CheckPermission { get; set; }
        public long CommandID { get; set; }
        public string CommandKey { get; set; } = "";
        public bool DefaultButton { get; set; }
        public string Hash { get; set; }
        public string IconKey { get; set; }
        public bool IsTranslated { get; set; }
        public string ShortcutText { get; set; } = "";
        public bool ShowShortcut { get; set; }
        public Tipos Tipo { get; set; } = Tipos.none;

        /// <summary>
        /// The icon is shown as the button's image, at 16 px (32 px on the square format).
        /// </summary>
        public Icon Icone
        {
            get { return _icone; }
            set
            {
                _icone = value;
                if (value != null) Image = BitmapCache.GetBitmap(value, iconSize);
            }
        }

        /// <summary>
        /// Quadrado_75 is the 75 px touch key with the icon above the text.
        /// </summary>
        public Formatos Formato
        {
            get { return _formato; }
            set
            {
                _formato = value;
                if (value != Formatos.Quadrado_75) return;
                iconSize = 32;
                Size = new Size(75, 75);
                TextImageRelation = TextImageRelation.ImageAboveText;
                Icone = _icone;
            }
        }

        /// <summary>
        /// False locks the button off: Enabled cannot be turned on again while it stays false.
        /// The permission check writes it.
        /// </summary>
        public bool Enabled2
        {
            get { return _enabled2; }
            set
            {
                _enabled2 = value;
                if (!value) Enabled = false;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            if (Enabled && !_enabled2)
            {
                Enabled = false;
                return;
            }
            base.OnEnabledChanged(e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (DefaultButton && FindForm() != null)
                FindForm().AcceptButton = this;
            CheckSecurity();
        }

        /// <summary>
        /// Asks the application whether the command may run. A button with no command (ID 0 and
        /// no key), such as the login button before anyone is logged in, is not checked.
        /// </summary>
        private void CheckSecurity()
        {
            if (!CheckPermission || (CommandID == 0 && string.IsNullOrEmpty(CommandKey))
                || bgEnv.InDesignMode || bgApplicationBase.Instance == null) return;
            string key = string.IsNullOrEmpty(CommandKey) ? CommandID.ToString() : CommandKey;
            Enabled2 = bgApplicationBase.Instance.CheckSecurity(ActionType.Command | ActionType.Execute, key).Enable;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (!ShowShortcut || string.IsNullOrEmpty(ShortcutText)) return;
            using (var f = new Font(Font.FontFamily, 7f))
                TextRenderer.DrawText(pevent.Graphics, ShortcutText, f, new Rectangle(2, 2, Width - 4, Height - 4),
                    ForeColor, TextFormatFlags.Right | TextFormatFlags.Top);
        }
    }
}
