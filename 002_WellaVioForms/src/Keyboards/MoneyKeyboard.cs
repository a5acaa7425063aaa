/*
 * An on-screen keypad for entering a money amount, with a display above two pads of which only one
 * is visible at a time. The digit pad builds the amount digit by digit into two strings, one for
 * the integer part and one for the decimal part. The money pad adds fixed coin and note values,
 * and the 'm' key switches pads, clearing the amount. Clicks and typed keys both end in Key, and
 * Valor rebuilds a decimal from the two strings. OK and Esc raise OnOk and OnCancel so the host
 * can take the amount or drop it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace WellaVio.Forms.Keyboards
{
    public class MoneyKeyboard : UserControl
    {
        /// <summary>
        /// Builds the keypad with no background image on the keys.
        /// </summary>
        public MoneyKeyboard()
            : this(null)
        {
        }

        /// <summary>
        /// Keys are square, botSize pixels a side, with botMargin pixels between them, so grid cell
        /// (x, y) starts at (x*78, y*78).
        /// </summary>
        private int botSize = 75;
        private int botMargin = 3;

        private Image botBackImage = null;

        private Panels activePanel;

        public MoneyKeyboard(Image botBackImage)
        {
            this.botBackImage = botBackImage;

            // The panels and display must exist before Reset, since Reset shows a pad and writes
            // to the display label.
            InitPanels();

            this.Reset();

            this.KeyPress += new KeyPressEventHandler(MoneyKeyboard_KeyPress);
        }

        /// <summary>
        /// vi and vd hold the integer and decimal digits of the amount as text, with no separator,
        /// and empty means zero. maxIntegerPlaces and maxDecimalPlaces cap their lengths, so the
        /// largest amount is 999.99. decimalActive tells whether typed digits go to vd.
        /// </summary>
        private string vi = "";
        private string vd = "";
        private int maxDecimalPlaces = 2;
        private int maxIntegerPlaces = 3;
        private bool decimalActive = false;

        private void Reset()
        {
            this.ResetValor();

            this.activePanel = Panels.Numeric;

            this.ShowPanel();
        }

        /// <summary>
        /// Hides both pads first and then shows the active one, so exactly one is visible.
        /// </summary>
        private void ShowPanel()
        {
            this.panelNum.Visible = false;
            this.panelMoney.Visible = false;

            if (this.activePanel == Panels.Money)
                this.panelMoney.Visible = true;
            else
                panelNum.Visible = true;
        }

        private void SwitchPanel()
        {
            // Switching pad always clears the amount and returns typing to the integer part.
            this.activePanel = (Panels.Money == this.activePanel) ? Panels.Numeric : Panels.Money;
            ResetValor();
            ShowPanel();
        }

        #region Panels

        /// <summary>
        /// Order matters here. Both pads are built first so the control's width becomes that of the
        /// wider pad, the display then takes that width, and the height finally adds the display.
        /// With two 4x4 pads of 75-pixel keys and 3-pixel gaps, each pad is 309 by 309. The display
        /// is 50 high, so dh is 55 and the control is 309 by 364, with each pad at Left 0, Top 55.
        /// </summary>
        private void InitPanels()
        {
            this.InitPanelNum();
            this.InitPanelMoney();

            this.Width = panelNum.Width;

            if (this.Width < panelMoney.Width)
                this.Width = panelMoney.Width;

            InitDisplay();

            this.Height = panelNum.Height;

            if (panelMoney.Height > this.Height)
                this.Height = panelMoney.Height;

            int dh = panelDysplay.Height + 5;
            this.Height += dh;

            this.panelNum.Left = (this.Width - panelNum.Width) / 2;
            this.panelNum.Top = (this.Height - dh - panelNum.Height) / 2 + dh;

            this.panelMoney.Left = (this.Width - panelMoney.Width) / 2;
            this.panelMoney.Top = (this.Height - dh - panelMoney.Height) / 2 + dh;
        }

        private Panel panelNum;

        private void InitPanelNum()
        {
            panelNum = new Panel();

            NewBot(panelNum, 0, 0, "1", '1');
            NewBot(panelNum, 1, 0, "2", '2');
            NewBot(panelNum, 2, 0, "3", '3');

            NewBot(panelNum, 0, 1, "4", '4');
            NewBot(panelNum, 1, 1, "5", '5');
            NewBot(panelNum, 2, 1, "6", '6');

            NewBot(panelNum, 0, 2, "7", '7');
            NewBot(panelNum, 1, 2, "8", '8');
            NewBot(panelNum, 2, 2, "9", '9');

            // In the bottom row, '€' switches to the money pad via 'm', followed by 0 and the
            // decimal point. The right column holds backspace, clear, Esc and OK.
            NewBot(panelNum, 1, 3, "0", '0');
            NewBot(panelNum, 2, 3, ".", '.');
            NewBotIcon(panelNum, 0, 3, "€", KeyIcons.Blank, 'm');
            NewBotIcon(panelNum, 3, 0, "<", KeyIcons.Blank, this.keyBackSpace);
            NewBotIcon(panelNum, 3, 1, "C", KeyIcons.Blank, this.keyDelete);
            NewBotIcon(panelNum, 3, 2, "Esc", KeyIcons.Blank, this.keyEsc);
            NewBotIcon(panelNum, 3, 3, "OK", KeyIcons.Blank, this.keyEnter);

            panelNum.Visible = false;

            this.Controls.Add(panelNum);
        }

        private Panel panelMoney;

        private void InitPanelMoney()
        {
            panelMoney = new Panel();

            // Money keys carry a decimal value instead of a key, so a click adds that amount
            // through AddValor(decimal).
            NewBot(panelMoney, 0, 0, "50", new decimal(50));
            NewBot(panelMoney, 1, 0, "20", new decimal(20));
            NewBot(panelMoney, 2, 0, "10", new decimal(10));

            NewBot(panelMoney, 0, 1, "5", new decimal(5));
            NewBot(panelMoney, 1, 1, "2", new decimal(2));
            NewBot(panelMoney, 2, 1, "1", new decimal(1));

            NewBot(panelMoney, 0, 2, "0.50", new decimal(0.50));
            NewBot(panelMoney, 1, 2, "0.20", new decimal(0.20));
            NewBot(panelMoney, 2, 2, "0.10", new decimal(0.10));

            NewBot(panelMoney, 1, 3, "0.05", new decimal(0.05));
            NewBot(panelMoney, 2, 3, "0.01", new decimal(0.01));
            // This pad has no backspace; '123' goes back to the digit pad with the same 'm' key.
            NewBotIcon(panelMoney, 0, 3, "123", KeyIcons.Blank, 'm');
            NewBotIcon(panelMoney, 3, 1, "C", KeyIcons.Blank, this.keyDelete);
            NewBotIcon(panelMoney, 3, 2, "Esc", KeyIcons.Blank, this.keyEsc);
            NewBotIcon(panelMoney, 3, 3, "OK", KeyIcons.Blank, this.keyEnter);

            panelMoney.Visible = false;

            this.Controls.Add(panelMoney);
        }

        private Panel panelDysplay;
        private Label labelDisplay;

        private void InitDisplay()
        {
            this.panelDysplay = new Panel();
            panelDysplay.Width = this.Width;
            panelDysplay.Height = 50;
            panelDysplay.Left = 0;
            panelDysplay.Top = 0;
            panelDysplay.BorderStyle = BorderStyle.FixedSingle;
            panelDysplay.BackColor = Color.White;

            int border = 2;
            this.labelDisplay = new Label();
            labelDisplay.AutoSize = false;
            labelDisplay.Left = border;
            labelDisplay.Top = border;
            labelDisplay.Width = panelDysplay.Width - (border * 2);
            labelDisplay.Height = panelDysplay.Height - (border * 2);
            labelDisplay.TextAlign = ContentAlignment.MiddleRight;
            // The font size is half the label height: 50 minus a 2-pixel border on each side gives
            // 46, and 46/2 is 23 points.
            labelDisplay.Font = new Font("Arial", (float)(labelDisplay.Height / 2), FontStyle.Bold);
            labelDisplay.ForeColor = Color.Black;

            panelDysplay.Controls.Add(labelDisplay);

            this.Controls.Add(panelDysplay);
        }

        private void RefreshDisplay()
        {
            // Shows the amount rebuilt from vi and vd, not the strings themselves.
            labelDisplay.Text = bgConv.ToStr(this.Valor);
        }

        #endregion

        #region Bots

        private Button NewBot(Panel panel, int x, int y, string texto, char key)
        {
            Button b = NewBot(panel, x, y, texto);
            b.Tag = new MoneyKeyboardBotTag(key);
            return b;
        }

        private Button NewBot(Panel panel, int x, int y, string texto, decimal value)
        {
            Button b = NewBot(panel, x, y, texto);
            b.Tag = new MoneyKeyboardBotTag(value);
            return b;
        }

        private Button NewBot(Panel panel, int x, int y, string texto)
        {
            Button b = new Button();

            b.BackgroundImage = this.botBackImage;
            b.BackgroundImageLayout = ImageLayout.Stretch;
            b.TextAlign = ContentAlignment.MiddleCenter;

            // Labels longer than three characters, such as "0.50", get a 12-point font so they fit
            // the key; shorter ones use 20.
            if (texto.Length > 3)
                b.Font = new Font("Arial", 12, FontStyle.Bold);
            else
                b.Font = new Font("Arial", 20, FontStyle.Bold);
            b.ForeColor = Color.Black;
            b.Text = texto;
            b.Size = new Size(this.botSize, this.botSize);
            b.Location = new Point(x * (this.botSize + this.botMargin), y * (this.botSize + this.botMargin));

            // The panel grows to contain each key it receives, so its final size is set by the
            // furthest key.
            if (panel.Width < b.Left + b.Width)
                panel.Width = b.Left + b.Width;

            if (panel.Height < b.Top + b.Height)
                panel.Height = b.Top + b.Height;

            panel.Controls.Add(b);

            b.Click += new EventHandler(bot_Click);
            // The keys hold the focus, so what is typed reaches the keypad through them.
            b.KeyPress += new KeyPressEventHandler(MoneyKeyboard_KeyPress);

            return b;
        }

        /// <summary>
        /// Icon keys are bgButton controls placed on the same grid as NewBot. They get a tag only
        /// through the overload that takes a key.
        /// </summary>
        private Common.bgButton NewBotIcon(Panel panel, int x, int y, string texto, Icon icon)
        {
            Common.bgButton b = new Common.bgButton();
            b.Formato = Common.bgButton.Formatos.Quadrado_75;
            b.BackgroundImage = this.botBackImage;
            b.BackgroundImageLayout = ImageLayout.Stretch;
            b.Size = new Size(this.botSize, this.botSize);
            b.Location = new Point(x * (this.botSize + this.botMargin), y * (this.botSize + this.botMargin));
            b.Icone = icon;
            b.Text = texto;

            if (panel.Width < b.Left + b.Width)
                panel.Width = b.Left + b.Width;

            if (panel.Height < b.Top + b.Height)
                panel.Height = b.Top + b.Height;

            panel.Controls.Add(b);

            b.Click += new EventHandler(bot_Click);
            // The keys hold the focus, so what is typed reaches the keypad through them.
            b.KeyPress += new KeyPressEventHandler(MoneyKeyboard_KeyPress);

            return b;
        }

        private Common.bgButton NewBotIcon(Panel panel, int x, int y, string texto, Icon icon, char key)
        {
            Common.bgButton b = NewBotIcon(panel, x, y, texto, icon);
            b.Tag = new MoneyKeyboardBotTag(key);
            return b;
        }

        private void bot_Click(object sender, EventArgs e)
        {
            // Keys from both NewBot and NewBotIcon arrive here, and the tag decides whether the
            // click feeds a key char or adds a value.
            Button b = (Button)sender;
            if (b.Tag == null)
                return;
            MoneyKeyboardBotTag tag = (MoneyKeyboardBotTag)b.Tag;
            switch (tag.Mode)
            {
                case MoneyKeyboardBotTag.Modes.Key:
                    this.Key(tag.Key);
                    break;
                case MoneyKeyboardBotTag.Modes.Value:
                    this.AddValor(tag.Value);
                    break;
            }
        }

        #endregion

        #region Key

        private char keyBackSpace { get { return (char)8; } }
        /// <summary>
        /// Because 'x' is the clear key and 'm' the pad switch, typing x or m on a physical
        /// keyboard also clears the amount or switches pads.
        /// </summary>
        private char keyDelete { get { return 'x'; } }
        private char keyEnter { get { return (char)13; } }
        private char keyEsc { get { return (char)27; } }

        /// <summary>
        /// This is public, so a host can feed keys itself. 'm', 'x', Enter and Esc work on either
        /// pad. Digits, '.' and backspace only act while the digit pad is shown.
        /// </summary>
        public void Key(char key)
        {
            if (key == 'm')
            {
                this.SwitchPanel();
            }
            else if (key == this.keyDelete)
            {
                ResetValor();
            }
            else if (key == this.keyEnter)
            {
                this.RaiseOnOk();
            }
            else if (key == this.keyEsc)
            {
                this.RaiseOnCancel();
            }
            else
            {
                if (this.activePanel != Panels.Numeric)
                    return;

                if ((key >= '0') && (key <= '9'))
                    AddValor(key);
                else if (key == '.')
                {
                    // A '.' only moves entry to the decimal part. It adds no digit, and pressing
                    // it again changes nothing.
                    this.decimalActive = true;
                }
                else if (key == this.keyBackSpace)
                {
                    this.DeleteValor();
                }
            }
        }

        private void MoneyKeyboard_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.Key(e.KeyChar);
            // The key is marked handled so it is not processed further.
            e.Handled = true;
        }

        #endregion

        #region Valor

        /// <summary>
        /// Each digit char becomes its value by subtracting 48, the code of '0', and ri and rd
        /// accumulate left to right. rd is then divided by 10 once per decimal digit. For vi "12"
        /// and vd "05": ri is 12 and rd is 5, then 0.5, then 0.05, giving 12.05.
        /// </summary>
        private decimal GetValor()
        {
            decimal ri = 0;
            decimal rd = 0;
            for (string v = this.vi; v.Length > 0; v = v.Substring(1))
            {
                ri = (ri * 10) + (byte)v[0] - 48;
            }

            for (string v = this.vd; v.Length > 0; v = v.Substring(1))
            {
                rd = (rd * 10) + (byte)v[0] - 48;
            }

            for (int i = 0; i < this.vd.Length; i++)
                rd = rd / 10;

            return ri + rd;
        }

        /// <summary>
        /// Splits the decimal's text form back into vi and vd. Digits before the first non-digit go
        /// to vi, all later digits go to vd, and a minus sign is skipped. A lone "0" on either side
        /// becomes empty, so 0.5 gives vi "" and vd "5".
        /// </summary>
        private void ConvValor(decimal d)
        {
            string s = d.ToString();

            vi = "";
            vd = "";

            bool dec = false;

            for (; s.Length > 0; s = s.Substring(1))
            {
                if (s[0] == '-')
                { }
                else if ((s[0] >= '0') && (s[0] <= '9'))
                {
                    if (dec)
                        vd += s[0];
                    else
                        vi += s[0];
                }
                else
                {
                    dec = true;
                }
            }

            if (vi == "0")
                vi = "";

            if (vd == "0")
                vd = "";
        }

        /// <summary>
        /// Adds a coin or note to the current amount. If either part would exceed its limit, the
        /// amount is put back. So 999.99 + 0.01 = 1000.00 keeps 999.99.
        /// </summary>
        private void AddValor(decimal value)
        {
            string vi = this.vi;
            string vd = this.vd;

            // The sum is computed as a decimal and split again, so carries cross the point. For
            // example, vi "" and vd "9" plus 0.20 gives 1.1, which splits into vi "1" and vd "1".
            ConvValor(this.GetValor() + value);

            if (this.vi.Length > maxIntegerPlaces || this.vd.Length > maxDecimalPlaces)
            {
                this.vi = vi;
                this.vd = vd;
            }

            this.RefreshDisplay();
        }

        /// <summary>
        /// Appends a typed digit to the part chosen by decimalActive. It works on local copies so
        /// the fields are only replaced at the end.
        /// </summary>
        private void AddValor(char key)
        {
            string vi = this.vi;
            string vd = this.vd;

            if (decimalActive)
            {
                // A '0' is kept only as the first decimal digit. With at most two places, any
                // later zero would be a trailing one and leave the amount unchanged.
                if (key != '0' || vd.Length == 0)
                    vd += key;
            }
            else
            {
                // A leading zero is not stored in the integer part, which GetValor would ignore
                // anyway.
                if (vi.Length > 0 || key != '0')
                    vi += key;
            }

            // An overlong part falls back to the field's current value, so with vi "999", typing 1
            // leaves 999.
            if (vi.Length > maxIntegerPlaces)
                vi = this.vi;

            if (vd.Length > maxDecimalPlaces)
                vd = this.vd;

            this.vi = vi;
            this.vd = vd;

            this.RefreshDisplay();
        }

        private void DeleteValor()
        {
            // Backspace trims the part being typed. After '.', it only removes decimals, even once
            // vd is empty; only clear or a pad switch returns typing to the integer part.
            if (decimalActive)
            {
                if (this.vd.Length > 0)
                    vd = this.vd.Substring(0, this.vd.Length - 1);
            }
            else
            {
                if (this.vi.Length > 0)
                    vi = this.vi.Substring(0, this.vi.Length - 1);
            }

            RefreshDisplay();
        }

        private void ResetValor()
        {
            this.vi = "";
            this.vd = "";
            this.decimalActive = false;
            this.RefreshDisplay();
        }

        /// <summary>
        /// Rebuilt from vi and vd on each read, so it is 0 when both are empty.
        /// </summary>
        public decimal Valor { get { return this.GetValor(); } }

        #endregion

        #region Events

        public delegate void EventOnCancel(object sender);

        /// <summary>
        /// Raised by Enter or the OK key with the keypad as sender. The amount is not passed, so a
        /// handler reads Valor.
        /// </summary>
        public event EventOnOk OnOk;
        private void RaiseOnOk()
        {
            if (this.OnOk != null)
                this.OnOk(this);
        }

        public delegate void EventOnOk(object sender);

        /// <summary>
        /// Raised by Esc or the Esc key; the amount is left as it was.
        /// </summary>
        public event EventOnCancel OnCancel;
        private void RaiseOnCancel()
        {
            if (this.OnCancel != null)
                this.OnCancel(this);
        }

        #endregion

        #region Enums

        private enum Panels { Numeric, Money }

        #endregion
    }

    /// <summary>
    /// The tag stored on each keypad button holds either a key char or a money value, and Mode
    /// tells which. The unused field keeps its default.
    /// </summary>
    internal class MoneyKeyboardBotTag
    {
        private Modes mode;
        private char key;
        private decimal value;

        public MoneyKeyboardBotTag(char key)
        {
            this.mode = Modes.Key;
            this.key = key;
        }

        public MoneyKeyboardBotTag(decimal value)
        {
            this.mode = Modes.Value;
            this.value = value;
        }

        public enum Modes { Key, Value }

        public Modes Mode { get { return this.mode; } }

        public char Key { get { return this.key; } }

        public decimal Value { get { return this.value; } }
    }
}
