/*
 * A TextBox that shapes typing to its DataType: signed ints and longs, doubles or decimals with
 * DecimalPlaces decimals, and times of day as HH:MM or HH:MM:SS, while _string text is left to the
 * native control. Key handlers mark keys handled and rebuild Text through the Input and
 * SetValueDelete routines. Clicks and focus snap the selection to the part held in _hour_part or
 * _numeric_part, which the next key edits. Writes through the Text override set SetedByME, so
 * OnTextChanged only reacts to edits made outside those routines. With an OnSearchDelay handler
 * attached, each edit restarts a timer that raises the event after a pause.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WellaVio.Strings;
using System.ComponentModel;
using System.Collections.Generic;

namespace WellaVio.Forms.Common
{
    public class bgTextBox : TextBox
    {

        #region Delay time
        /// <summary>
        /// Ticks counted since the last edit; every path that starts the timer resets it to 0,
        /// which is what makes the delay restart on each keystroke.
        /// </summary>
        private int delayTime = 0;
        public bool HasSearchDelay
        {
            get
            {
                return _hasSearchDelay;
            }

            set
            {
                _hasSearchDelay = value;
            }
        }

        /// <summary>
        /// Creates the timer on first use with a 100 ms interval and the Tick handler; a timer
        /// given through the TimerDelay setter is used as it is.
        /// </summary>
        private Timer GetTimerDelay()
        {
            if (_timerDelay == null)
            {
                _timerDelay = new Timer();
                _timerDelay.Interval = 100;
                _timerDelay.Tick += new EventHandler(_timerDelay_Tick);
            }
            return _timerDelay;
        }

        public Timer TimerDelay
        {
            get
            {
                return GetTimerDelay();
            }

            set
            {
                _timerDelay = value;
            }
        }

        [Browsable(true)]
        public new bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        /// <summary>
        /// The count starts at 0, ticks one to five raise it to 5, and the sixth tick stops the
        /// timer and raises OnSearchDelay, about 600 ms after the last edit with the default
        /// interval.
        /// </summary>
        void _timerDelay_Tick(object sender, EventArgs e)
        {
            if (delayTime == 5)
            {
                delayTime = 0;
                _timerDelay.Enabled = false;
                EventSearchDelay();
            }
            else
            {
                delayTime++;
            }
        }

        /// <summary>
        /// Backing delegate for OnSearchDelay, null while nobody is subscribed; OnTextChanged and
        /// RestartSearchDelay start the timer only when it is not null.
        /// </summary>
        protected DOnSearchDelay _onSearchDelay;
        public event DOnSearchDelay OnSearchDelay
        {
            add
            {
                _onSearchDelay = (DOnSearchDelay)Delegate.Combine(this._onSearchDelay, value);
            }
            remove
            {
                _onSearchDelay = (DOnSearchDelay)Delegate.Remove(this._onSearchDelay, value);
            }
        }

        public delegate void DOnSearchDelay();
        private void EventSearchDelay()
        {
            if (_onSearchDelay != null)
            {
                _onSearchDelay();
            }
        }

        #region Members       
        private bool _hasSearchDelay;
        private Timer _timerDelay;

        #endregion
        #endregion

        #region Numerico
        /// <summary>
        /// _string leaves typing to the native control; _dateTime holds only a time of day in
        /// HourFormat's layout.
        /// </summary>
        public enum DataTypes
        {
            _string,
            _int,
            _long,
            _double,
            _decimal,
            _dateTime
        }

        #region Members
        /// <summary>
        /// Sign state shared by the numeric Input routines: '-' flips it in SetNegativeNumber, and
        /// deleting down to zero clears it.
        /// </summary>
        private bool valueIsNegative;
        /// <summary>
        /// A typed leading 0 adds nothing to the numeric decimal value, so this flag carries it to
        /// the next decimal digit; InputReal sets it only when the decimals are still 0 and the key
        /// was '0'.
        /// </summary>
        private bool decimalZeroInserted;
        private Color _originalBackColor;
        private DataTypes _dataType = DataTypes._string;

        #endregion

        public bgTextBox()
        {
            _decimalPoint = '.';
            this.OriginalBackColor = Color.Transparent;
        }

        private Color OriginalBackColor
        {
            get
            {
                return _originalBackColor;
            }

            set
            {
                _originalBackColor = value;
            }
        }

        #region Hour Format
        /// <summary>
        /// Read for its length, its colons and its first character: the length bounds the text, two
        /// colons add seconds, and a leading lowercase 'h' caps hours at 11.
        /// </summary>
        private String _hourFormat = "HH:MM";
        private bool _internalTextChange;
        public string HourFormat
        {
            get
            {
                return _hourFormat;
            }

            set
            {
                _hourFormat = value;
                // Re-applies the current data type, which empties the text and, for _dateTime,
                // refills it in the new layout.
                this.SetDataType(_dataType);
            }
        }

        private char _decimalPoint;
        bool _dt_hasSeconds = false;
        /// <summary>
        /// Part of the time that is selected and typed into; its value times 3 is its text offset,
        /// so Minute starts at 3 in "12:45".
        /// </summary>
        private Hour_Part _hour_part = Hour_Part.Hour;

        #endregion


        #region Properties

        /// <summary>
        /// Tipo de data que o campo tem
        /// </summary>
        public DataTypes DataType
        {
            get
            {
                return GetDataType();
            }
            set
            {
                SetDataType(value);
            }
        }

        #endregion

        #region Getters e Setters
        private DataTypes GetDataType()
        {
            return _dataType;
        }

        private void SetDataType(DataTypes value)
        {
            this.Text = "";
            switch (value)
            {
                case DataTypes._int:
                    this.TextAlign = HorizontalAlignment.Right;
                    this.MaxLength = 9;
                    break;
                case DataTypes._long:

                    this.TextAlign = HorizontalAlignment.Right;
                    break;
                case DataTypes._decimal:
                case DataTypes._double:
                    this.TextAlign = HorizontalAlignment.Right;
                    SetDecimalPoint();
                    break;
                case DataTypes._dateTime:
                    // Assigned early because SetDateTimeValue returns at once unless DataType
                    // already reads _dateTime; the emptied text is then filled from the clock.
                    this._dataType = value;
                    if (_hourFormat.Length == 0)
                    {
                        _hourFormat = "HH:MM";
                    }
                    this.SetDateTimeValue("");
                    break;
                default:
                    this.TextAlign = HorizontalAlignment.Left;
                    break;
            }
            this._dataType = value;
            // Runs the type's input routine with no key, which only normalises the empty text
            // through bgConv; _int and _long write "0" if the result is still empty.
            this.SetValue(null);
        }


        #endregion

        #region Events

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            #region Timer
            // Writes through the Text override set SetedByME. The control's own reformatting
            // therefore never reformats again; typed keys restart the timer in RestartSearchDelay.
            if (SetedByME || bgEnv.InDesignMode || _internalTextChange)
            {
                return;
            }
            if (_onSearchDelay != null)
            {
                delayTime = 0;
                this.TimerDelay.Enabled = true;
            }
            #endregion
            // Only edits that bypass the Text override reach this point, such as typing into a
            // _string field or pasting; for every type except _dateTime, _double and _decimal the
            // three steps of FormatText return at once.
            FormatText();

        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (this.ReadOnly)
                return;
            // Transparent is the not-yet-captured marker, so only the first focus records the
            // original colour before the yellow highlight.
            if (OriginalBackColor == Color.Transparent)
            {
                OriginalBackColor = this.BackColor;
            }
            this.BackColor = Color.LightYellow;
            this.SelectPartFromHour(null);
        }

        protected override void OnDoubleClick(System.EventArgs e)
        {
            if (this.ReadOnly)
                return;
            base.OnDoubleClick(e);
            this.SelectPartFromNumber();
            this.SelectPartFromHour(null);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (this.ReadOnly)
                e.Handled = true;
            base.OnKeyPress(e);
            if (this.ReadOnly)
                return;

                // Captured before SetValue so that a key which leaves the text unchanged does not
                // restart the search delay.
                string before = Text;
                SetValue(e);            
                RestartSearchDelay(before);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (this.ReadOnly)
                e.Handled = true;
            base.OnKeyDown(e);
            if (this.ReadOnly)
                return;
            string before = Text;
            // Each of these handlers returns at once unless DataType matches, so at most one of
            // the three acts on a given key.
            this.SelectPartFromHour(e);
            this.SetValueDelete(e);
            this.SetValueDeleteInt(e);
            RestartSearchDelay(before);
        }

        /// <summary>
        /// Typed fields write their edits through the Text override, which OnTextChanged skips, so
        /// an edit they made restarts the pause count here.
        /// </summary>
        void RestartSearchDelay(string before)
        {
            if (Text != before && _onSearchDelay != null)
            {
                delayTime = 0;
                this.TimerDelay.Enabled = true;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (this.ReadOnly)
                return;

            base.OnMouseClick(e);
            this.SelectPartFromNumber();
            this.SelectPartFromHour(null);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (this.ReadOnly)
                return;

            this.BackColor = Color.White;
            // An emptied field goes back through SetValue with no key; _int and _long then write
            // "0" if the normalised text is still empty.
            if (this.Text.Length == 0)
            {
                SetValue(null);
            }
        }

        #endregion
        #region Methods
        void FormatText()
        {
            // Re-selects the current time part, which also cuts text longer than HourFormat, then
            // rebuilds and clamps the time, then re-selects the current part of a real number.
            SelectPartFromHour(null);
            SetDateTimeValue("");
            SelectPartFromNumber();
        }

        void SelectPartFromHour(KeyEventArgs e)
        {
            if (DataType != DataTypes._dateTime)
            {
                return;
            }

            Keys key;

            if(e!=null)
            {
                key = e.KeyCode;
                e.Handled = true;
            }
            else
            {
                // Keys.A matches no navigation case, so a call without a key only re-selects the
                // current part.
                key = Keys.A;
            }

            

            int p = 0;
            int k = (_dt_hasSeconds ? 2 : 1);
            switch (key)
            {
                case Keys.Left:
                case Keys.Down:
                case Keys.Right:
                case Keys.Up:
                case Keys.OemPeriod:
                case Keys.Decimal:

                    if (key == Keys.Left || key == Keys.Down)
                    {
                        p = (int)_hour_part - 1;
                    }

                    if (key == Keys.Right || key == Keys.Up || key == Keys.OemPeriod || key == Keys.Decimal)
                    {
                        p = (int)_hour_part + 1;
                    }

                    // Wraps around: with k = 1 (no seconds), Right from Minute gives p = 2 > 1 and
                    // returns to Hour, and Left from Hour gives -1 and goes to Minute.
                    if (p < 0)
                    {
                        p = k;
                    }
                    else if (p > k)
                    {
                        p = 0;
                    }
                    _hour_part = (Hour_Part)p;
                    break;
            }

            int start = 0;
            if (Text.Length > _hourFormat.Length)
            {
                Text = Text.Substring(0, _hourFormat.Length);
            }
            // Each part is two digits plus a colon, so part 1 starts at 3 and part 2 at 6.
            int selectionStart=start + ((int)_hour_part * 3);
            if(selectionStart<0)
            {
                selectionStart = 0;
            }
            this.SelectionStart = selectionStart;
            this.SelectionLength = 2;
        }

        /// <summary>
        /// hour holds one typed digit, or "" to re-check the current text; the text "false" is also
        /// treated as carrying no digit.
        /// </summary>
        void SetDateTimeValue(String hour)
        {
            if (DataType != DataTypes._dateTime)
                return;

            String h = "";

            if (hour != "false")
                h = hour.Replace(":", "");

            if (_hourFormat.IndexOf(':') != _hourFormat.LastIndexOf(':'))
            {
                _dt_hasSeconds = true;
            }

            string[] times;
            // An empty or one-character text is replaced by the current clock time, for example
            // 09:05 at 9:05.
            if (Text.Length <= 1)
            {
                _internalTextChange = true;
                hour = String.Format("{0:00}", DateTime.Now.Hour);
                hour += ":" + String.Format("{0:00}", DateTime.Now.Minute);
                if (_dt_hasSeconds)
                {
                    hour += ":" + DateTime.Now.Second;
                }
                times = hour.Split(':');
            }
            else
            {
                hour = Text;
                times = hour.Split(':');
                int part = (int)_hour_part;
                if (h.Length > 0)
                {
                    // The typed digit shifts into the selected part and the part's second digit
                    // becomes its first, so "12" plus 7 gives "27".
                    times[part] = times[part].Substring(1, 1) + h;
                }
            }

            if (_hourFormat.IndexOf(':') == 49)
            {
                return;
            }
            int mmMax = 59;
            int ssMax = 59;
            int lhh = 23;
            // A format starting with lowercase "h" caps hours at 11; any other first character
            // allows up to 23.
            switch (_hourFormat.Substring(0, 1))
            {
                case "h":
                    lhh = 11;
                    break;
                default:
                    lhh = 23;
                    break;
            }
            int realHh = 0;
            int.TryParse(times[0], out realHh);
            times[0] = String.Format("{0:00}", realHh);

            // An hour above the cap keeps only its last digit: "27" with cap 23 becomes "07".
            if (bgConv.ToInt(times[0]) > lhh)
            {
                times[0] = "0" + times[0].Substring(times[0].Length - 1, 1);
            }

            int realMm = 0;
            if (times.Length <= 1)
            {
                return;
            }
            int.TryParse(times[1], out realMm);
            times[1] = String.Format("{0:00}", realMm);

            // Minutes above 59 keep their last digit, so "75" becomes "05"; seconds follow the
            // same rule.
            if (bgConv.ToInt(times[1]) > mmMax)
            {
                times[1] = "0" + times[1].Substring(times[1].Length - 1, 1);
            }

            if (times.Length == 3)
            {
                int realSs = 0;
                int.TryParse(times[2], out realSs);
                times[2] = String.Format("{0:00}", realSs);
                if (bgConv.ToInt(times[2]) > ssMax)
                {
                    times[2] = "0" + times[2].Substring(times[2].Length - 1, 1);
                }
            }

            String val = times[0] + ":" + times[1];
            
            if (_dt_hasSeconds)
                val += ":" + Convert.ToInt32(times[2]).ToString("00");


            // Goes through the Text override, so this write does not reach FormatText again.
            this.Text = val;
            _internalTextChange = false;
        }

        /// <summary>
        /// Only the characters '0' to '9' are passed on; any other key just re-selects the current
        /// part.
        /// </summary>
        void InputDateTime(char c)
        {
            int y = bgConv.ToInt(this.Text.Substring(this.SelectionStart, this.SelectionLength));
            if (c >= 48 && c <= 57)
            {
                this.SetDateTimeValue(c.ToString());
            }

            SelectPartFromHour(null);
        }

        enum Hour_Part
        {
            Hour = 0,
            Minute = 1,
            Second = 2
        }

        /// <summary>
        /// Called from SetDataType for _double and _decimal. It formats a rounded zero through
        /// bgConv.ToStr and uses '.' if the output contains one, otherwise ','. Design mode always
        /// uses '.'.
        /// </summary>
        void SetDecimalPoint()
        {
            if (this.DesignMode || bgEnv.InDesignMode)
            {
                _decimalPoint = '.';
            }
            else
            {
                if (bgConv.ToStr(Math.Round(0M, 2)).IndexOf('.') != -1)
                {
                    _decimalPoint = '.';

                }
                else
                {
                    _decimalPoint = ',';
                }
            }
        }

        char GetDecimalPoint()
        {
            return _decimalPoint;
        }

        enum Numeric_Part
        {
            Int = 0,
            Decimal = 1
        }

        Numeric_Part _numeric_part = Numeric_Part.Int;

        /// <summary>
        /// 'z' is neither a digit nor a separator, so InputReal only reformats the text and
        /// re-selects the current part.
        /// </summary>
        void SelectPartFromNumber()
        {
            if (DataType == DataTypes._decimal || DataType == DataTypes._double)
            {
                InputReal('z');
            }
        }

        /// <summary>
        /// Delete drops the character at the caret, so "1234" with the caret at 1 becomes "134". At
        /// the end of the text the second Substring throws and the catch keeps t. Any key down then
        /// rewrites the text through bgConv.
        /// </summary>
        void SetValueDeleteInt(KeyEventArgs e)
        {
            if (DataType != DataTypes._int)
            {
                return;
            }
            String t = Text;

            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                try
                {
                    t = t.Substring(0, this.SelectionStart) + t.Substring(this.SelectionStart + 1);
                }
                catch { }

            }

            this.Text = bgConv.ToStr(bgConv.ToInt(t));

        }

        /// <summary>
        /// Handles Delete, Backspace, Left and Right on a selected whole or decimal part and marks
        /// every key handled; with nothing selected it returns after that.
        /// </summary>
        void SetValueDelete(KeyEventArgs e)
        {
            if (DataType != DataTypes._decimal && DataType != DataTypes._double)
                return;
             
            e.Handled = true;
            int selIndex = bgConv.ToInt(this.SelectedText);
            
            String t = this.Text;

            int indexPos = this.SelectionStart + this.SelectionLength - 1;

            int selVal = bgConv.ToInt(t.Substring(this.SelectionStart, this.SelectionLength));
            int selIni = this.SelectionStart;
            int selLen = this.SelectionLength;

            if (this.SelectionLength == 0)
            {
                return;
            }

            bool valChanged = false;
            if (e.KeyCode == Keys.Delete)
            {
                // Delete on the whole part replaces everything up to the selection end with a
                // single 0, so "123,45" with 123 selected becomes "0,45". On the decimal part it
                // cuts the text just before the separator, leaving "123".
                if (_numeric_part == Numeric_Part.Int)
                {
                    valueIsNegative = false;
                    t = "0" + t.Substring(indexPos + 1);
                    selLen = 1;
                }
                else
                {
                    t = t.Substring(0, selIni - 1);
                }
            }
            else
            {
                if (e.KeyCode == Keys.Back)
                {
                    if (_numeric_part == Numeric_Part.Int)
                    {
                        // Backspace on a non-zero whole part removes its last selected digit:
                        // "123,45" becomes "12,45" before bgConv reformats it.
                        if (Math.Abs(selVal) > 0)
                        {
                            t = bgConv.ToStr(bgConv.ToDouble(t.Substring(0, indexPos) + t.Substring(indexPos + 1)));
                            valChanged = true;
                        }
                    }
                    else
                    {
                        // On the decimals, Backspace zeroes the right-most non-zero digit of the
                        // selection, so ",45" goes to ",40" and then ",00".
                        while (!valChanged && indexPos >= this.SelectionStart)
                        {
                            if (t.Substring(indexPos, 1) != "0")
                            {
                                t = t.Substring(0, indexPos) + "0" + t.Substring(indexPos + 1);
                                valChanged = true;
                            }

                            indexPos--;
                        }
                    }
                    // When nothing changed, such as Backspace on a zero whole part, the key moves
                    // the selection to the other part instead.
                    if (!valChanged)
                    {
                        this._numeric_part = this._numeric_part == Numeric_Part.Int ? Numeric_Part.Decimal : Numeric_Part.Int;
                        this.InputReal('z');
                        return;
                    }
                    else
                    {
                        if (bgConv.ToDecimal(t) == 0)
                        {
                            valueIsNegative = false;
                        }

                    }
                }
                else
                {
                    if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                    {
                        this._numeric_part = this._numeric_part == Numeric_Part.Int ? Numeric_Part.Decimal : Numeric_Part.Int;
                        this.InputReal('z');
                        return;

                    }
                }
            }
            this.Text = t;
            this.SelectionStart = selIni;
            this.SelectionLength = selLen;
        }

        /// <summary>
        /// A null argument stands for no key and becomes a space, which no Input routine treats as
        /// a digit or separator. Each typed case marks the key handled, so the native control
        /// inserts nothing and the routine writes the text itself. _string has no case, so its keys
        /// pass through.
        /// </summary>
        private void SetValue(KeyPressEventArgs e)
        {
            char c = e == null ? ' ' : e.KeyChar;
            switch (DataType)
            {
                case DataTypes._int:
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                    InputInt(c);
                    break;
                case DataTypes._long:
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                    InputLong(c);
                    break;
                case DataTypes._double:
                case DataTypes._decimal:
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                    InputReal(c);
                    break;
                case DataTypes._dateTime:
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                    InputDateTime(c);
                    break;
            }
        }

        /// <summary>
        /// True only while the Text setter runs; base.Text raises TextChanged synchronously, so
        /// OnTextChanged sees it set for every code-driven write.
        /// </summary>
        public bool SetedByME = false;
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                SetedByME = true;
                base.Text = value;
                SetedByME = false;
            }
        }

        /// <summary>
        /// '-' flips the stored sign even when the value is zero, but zero itself is never signed.
        /// A value that already carries '-' and gets another one in front loses the second: "--12"
        /// becomes "-12".
        /// </summary>
        private void SetNegativeNumber(ref String value, String previousValue, char c)
        {
            if (c == '-')
            {
                valueIsNegative = !valueIsNegative;
            }

            if (bgConv.ToInt(value) == 0)
            {
                return;
            }

            if (valueIsNegative == false)
            {
                value = value.Replace("-", "");
            }
            else
            {
                value = '-' + value;
            }

            int pos = value.LastIndexOf("-");
            if (pos != value.IndexOf("-") && pos != -1)
            {
                value = value.Substring(0, pos) + value.Substring(pos + 1);
            }
        }

        /// <summary>
        /// When all of the text is selected it is dropped first. A digit is then appended at the
        /// end, whatever the caret, unless the text already had 9 characters. Backspace removes the
        /// character before the caret: "123" with the caret at 2 gives "13". An empty result
        /// becomes a selected "0" that the next digit replaces.
        /// </summary>
        private void InputInt(char c)
        {
            bool clear = this.SelectedText.Length == this.Text.Length;
            String v = this.Text;
            String prev = v;
            int val = bgConv.ToInt(this.Text);
            if (((c >= 48 && c <= 57) | c == 8) && c != 45)
            {
                if (clear)
                {
                    v = "";
                }
                if (c >= 48 && c <= 57)
                {
                    if (this.TextLength != 9)
                    {
                        v += c;
                    }
                }
                else
                {
                    if (c == 8)
                    {
                        if (v.Length > 0)
                        {
                            if (this.SelectionStart - 1 >= 0)
                            {
                                v = v.Remove(this.SelectionStart - 1, 1);
                            }
                        }
                    }
                }
            }
            String t = bgConv.ToStr(bgConv.ToInt(v));
            this.SetNegativeNumber(ref t, prev, c);
            this.Text = t;
            if (this.Text.Length == 0)
            {
                this.Text = "0";
                this.SelectionStart = 0;
                this.SelectionLength = 1;
            }
            else
            {
                this.SelectionStart = this.Text.Length;
            }
        }

        /// <summary>
        /// Same steps as InputInt with a 19-character limit and bgConv.ToLong, except that
        /// Backspace always removes the last character rather than the one before the caret.
        /// </summary>
        private void InputLong(char c)
        {
            bool clear = this.SelectedText.Length == this.Text.Length;
            String v = this.Text;
            String prev = v;
            int val = bgConv.ToInt(this.Text);
            if (((c >= 48 && c <= 57) | c == 8) && c != 45)
            {
                if (clear)
                {
                    v = "";
                }
                if (c >= 48 && c <= 57)
                {
                    if (this.TextLength != 19)
                    {
                        v += c;
                    }
                }
                else
                {
                    if (c == 8)
                    {
                        if (v.Length > 0)
                        {
                            v = v.Substring(0, v.Length - 1);
                        }
                    }
                }
            }
            String t = bgConv.ToStr(bgConv.ToLong(v));
            this.SetNegativeNumber(ref t, prev, c);
            this.Text = t;
            if (this.Text.Length == 0)
            {
                this.Text = "0";
                this.SelectionStart = 0;
                this.SelectionLength = 1;
            }
            else
            {
                this.SelectionStart = this.Text.Length;
            }
        }

        private int _DecimalPlaces = 2;


        /// <summary>
        /// A negative value reads back as 2 and is stored as 2 on that read.
        /// </summary>
        public int DecimalPlaces
        {
            get
            {
                if (_DecimalPlaces < 0)
                {
                    this._DecimalPlaces = 2;
                }
                return _DecimalPlaces;
            }
            set
            {
                _DecimalPlaces = value;
            }
        }

        /// <summary>
        /// Works on numbers, not characters. The text is normalised to DecimalPlaces, then intPart
        /// takes the whole part and numericPart the decimals as an integer: 12.34 gives 12 and 34
        /// (0.34 × 10 = 3.4, made whole by the loop), and 0.5 gives 0 and 5. A separator switches
        /// parts and a digit joins the current part. The text is then rebuilt, signed and
        /// re-selected.
        /// </summary>
        private void InputReal(char c)
        {
            String v = this.Text;
            String prev = v;
            int selPos = 0;
            Decimal intVal;
            Decimal selVal;

            //Si nao tenho cultura e acertar o valor para transmitir decimais
            if (this.DataType == DataTypes._double)
            {
                v = bgConv.ToStr(bgConv.ToDouble(v), DecimalPlaces);
            }
            else if (this.DataType == DataTypes._decimal)
            {
                v = bgConv.ToStr(bgConv.ToDecimal (v), DecimalPlaces, false, "");
            }

            double doubleRounded = Math.Round(bgConv.ToDouble(v), DecimalPlaces);

            Decimal intPart = (decimal)Math.Round(Math.Truncate(doubleRounded), 0);
            Decimal numericPart;
            try
            {
                if (intPart != 0)
                {
                    numericPart = Math.Round(((decimal)doubleRounded % intPart) * 10, 2);
                }
                else
                {
                    numericPart = (decimal)doubleRounded;
                }

                if (numericPart < 0)
                {
                    numericPart = Math.Abs(numericPart);
                }
            }
            catch
            {
                numericPart = 0;
            }
            while (numericPart != 0)
            {
                if (Math.Truncate(numericPart) == numericPart)
                {
                    break;
                }
                numericPart *= 10;
            }

            intVal =  Math.Round(intPart, 0);

            if (c == ',' || c == '.')
            {
                this._numeric_part = this._numeric_part == Numeric_Part.Int ? Numeric_Part.Decimal : Numeric_Part.Int;
            }
            else
            {
                if (c >= '0' && c <= '9' && c != 8)
                {
                    String lead = "";
                    switch (this._numeric_part)
                    {
                        case Numeric_Part.Int:
                            selVal = 0;
                            decimal.TryParse(c.ToString(), out selVal);

                            intVal = ConcatenateNumerics(intVal, selVal);


                            break;
                        case Numeric_Part.Decimal:

                            // Decimals fill one digit at a time and stop when full. With 2 places,
                            // a numericPart of 10 or more means both are taken, so ",34" ignores
                            // further digits until Backspace clears one, while ",50" reads as 5
                            // and a typed 3 makes ",53".
                            if (numericPart * 10 % 10 != 0 || numericPart >= (decimal)Math.Pow(10, DecimalPlaces - 1))
                            {
                                return;
                            }

                            if (numericPart >= (decimal)Math.Pow(10, DecimalPlaces - 1))
                            {
                                numericPart = numericPart / 10 % Math.Truncate(numericPart / 10) * 10;
                            }


                            decimal.TryParse(c.ToString(), out selVal);
                            // A 0 typed as the first decimal stays in front of the next digit.
                            if (decimalZeroInserted && numericPart == 0) lead = "0";
                            numericPart = (numericPart * 10) + selVal;


                            // For example, '0' then '7' on empty decimals gives ",07": the 0 sets
                            // this flag and the 7 is written behind the lead.
                            decimalZeroInserted = numericPart == 0 && (c - 48) == 0;
                            break;
                    }
                    // Typed decimals fill from the left ("5" is ,50); a whole-number digit keeps the
                    // decimals the text already has.
                    String y = this._numeric_part == Numeric_Part.Decimal ? (lead + numericPart.ToString("0")).PadRight(DecimalPlaces, '0')
                        : Math.Round((decimal)Math.Abs(doubleRounded - Math.Truncate(doubleRounded)) * (decimal)Math.Pow(10, DecimalPlaces)).ToString("".PadLeft(DecimalPlaces, '0'));

                    // Assembled with this control's decimal point, so 127 and "34" give "127,34"
                    // when the point is ','; bgConv then reformats it to DecimalPlaces.
                    v = bgConv.ToStr(bgConv.ToDecimal(intVal.ToString() + this._decimalPoint.ToString() + y), DecimalPlaces, false, "");
                }
            }

            String t;

            if (DataType != DataTypes._decimal)
            {
                t = bgConv.ToStr(bgConv.ToDouble(v), DecimalPlaces);
            }
            else
            {
                t = bgConv.ToStr(bgConv.ToDecimal(v), DecimalPlaces, false, "");
            }

            this.SetNegativeNumber(ref t, prev, c);


            this.Text = t;


            int pos = t.IndexOf(this._decimalPoint);
            if (pos == -1)
                return;


            // The whole part is selected from the start up to the point, and the decimals right
            // after it for DecimalPlaces characters, so "127,34" selects "127" or "34".
            this.SelectionStart = this._numeric_part == Numeric_Part.Int ? selPos : pos + 1;
            this.SelectionLength = this._numeric_part == Numeric_Part.Int ? pos : this.DecimalPlaces;
        }

        /// <summary>
        /// Joins the digits as text; a result beyond int range keeps num1, so 214748364 and 8 stay
        /// 214748364.
        /// </summary>
        private int ConcatenateNumerics(decimal num1, decimal num2)
        {
            String str = Convert.ToInt32(num1).ToString() + Convert.ToInt32(num2).ToString();
            int result;
            if (int.TryParse(str, out result))
            {
                return result;
            }
            else
            {
                return Convert.ToInt32(num1);
            }
        }
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
        }
        #endregion
        #endregion
    }
}
