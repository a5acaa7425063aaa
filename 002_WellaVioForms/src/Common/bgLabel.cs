/*
 * A WinForms label that turns on auto-ellipsis and keeps a tooltip carrying its full text, so
 * clipped text can still be read on hover. The tooltip is created on first access and refreshed
 * when the label becomes visible or gets non-empty text while visible. Resizes that happen outside
 * a text change record the width.
 */
using System.Windows.Forms;
using WellaVio.Strings;

namespace WellaVio.Forms.Common
{
    public class bgLabel : Label
    {
        private bool _doNotTranslate;
        private bool _isTranslated;
        private ToolTip _labelToolTip;
        /// <summary>
        /// Width from the latest resize that did not occur while non-empty text was being applied.
        /// </summary>
        private int _firstLabelWidth;
        /// <summary>
        /// True only during OnTextChanged for non-empty text, so resizes raised inside the base
        /// handling leave _firstLabelWidth unchanged.
        /// </summary>
        private bool _textBeingChanged;

        public bgLabel()
        {
            _doNotTranslate = false;
            Init();
        }

        private void Init()
        {
            AutoEllipsis = true;
        }

        public bool DoNotTranslate
        {
            get
            {
                return _doNotTranslate;
            }
            set
            {
                _doNotTranslate = value;
            }
        }

        public bool IsTranslated
        {
            get
            {
                return _isTranslated;
            }
            set
            {
                _isTranslated = value;
            }
        }

        public ToolTip LabelToolTip
        {
            get
            {
                return GetLabelToolTip();
            }
            set
            {
                _labelToolTip = value;
            }
        }
        /// <summary>
        /// A tooltip given through the setter is kept as is and only gets this label's text on the
        /// next SetToolTip call.
        /// </summary>
        private ToolTip GetLabelToolTip()
        {
            if (_labelToolTip == null)
            {
                _labelToolTip = new ToolTip();
                _labelToolTip.SetToolTip(this, Text);
            }
            return _labelToolTip;
        }
        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible) return;
            SetToolTip();
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            if (_textBeingChanged) return;
            _firstLabelWidth = Width;
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            // Empty text leaves the flag false, so clearing the text keeps the tooltip's previous
            // text.
            if (Text.Length > 0) _textBeingChanged = true;
            base.OnTextChanged(e);
            if (!_textBeingChanged) return;
            // A hidden label is skipped here and refreshed by OnVisibleChanged once shown.
            if (Visible) SetToolTip();
            _textBeingChanged = false;
        }

        private void SetToolTip()
        {
            LabelToolTip.SetToolTip(this, Text);
        }
    }
}
