/*
 * A panel keypad for entering a PIN of up to four digits, shown in a display as asterisks. Each
 * button carries a key char in its tag, and a click passes it to Key, which appends digits,
 * clears, or raises OnOk or OnCancel; the digits are kept in Valor. Building and sizing are
 * separate steps: InitPanel creates the display and buttons, then ResizePanel sizes the panel from
 * the button grid and lays the parts out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WellaVio.Forms.Common;

namespace WellaVio.Forms.Keyboards
{
    public class PinKeyboard : Panel
    {
        /// <summary>
        /// Holds the digits entered so far. It is never null and never longer than four characters,
        /// as SetValor enforces.
        /// </summary>
        private string _valor;

        public PinKeyboard()
        {
            this._valor = "";

            this.InitPanel();
        }

        public string Valor
        {
            get { return _valor; }
            set { SetValor(value); }
        }

        private void SetValor(string value)
        {
            // A value that is null or longer than four characters is dropped without notice, so a
            // fifth digit leaves the PIN as it was. Only the length is checked here; Key is what
            // limits input to digits.
            if (value == null || value.Length > 4)
                return;
            
            this._valor = value;
            RefreshDisplay();
        }

        private void RefreshDisplay()
        {
            // Returns without drawing until the label has been built.
            if (this.labelDisplay == null)
                return;

            // Builds " *" per digit and then drops the leading space, so three digits show as "* *
            // *".
            string v = "";
            for (int i = 0; i < this._valor.Length; i++)
                v += " *";

            if (v.Length > 0)
                v = v.Substring(1);

            labelDisplay.Text = v;
        }

        #region Panels init

        private void InitPanel()
        {
            InitPanelDisplay();
            InitPanelBots();

            ResizePanel();
        }

        /// <summary>
        /// Width comes from the button grid first, because the display takes the panel width. The
        /// height is then the buttons plus the display plus a 5-pixel gap, and the buttons move to
        /// the bottom. With a 309 by 309 grid this gives a 309 by 354 panel, with the buttons at
        /// Top 45.
        /// </summary>
        private void ResizePanel()
        {
            this.Width = panelBots.Width;

            this.ResizePanelDisplay();

            this.Height = panelBots.Height + panelDysplay.Height + 5;

            this.ResizePanelBots();
        }

        private Panel panelDysplay;
        private Label labelDisplay;

        private void InitPanelDisplay()
        {
            this.panelDysplay = new Panel();
            panelDysplay.BorderStyle = BorderStyle.FixedSingle;
            panelDysplay.BackColor = Color.White;
            this.Controls.Add(this.panelDysplay);
            InitLabelDisplay();
        }

        private void ResizePanelDisplay()
        {
            panelDysplay.Width = this.Width;
            // The display has a fixed height of 40 pixels, which ResizePanel adds to the panel
            // height.
            panelDysplay.Height = 40;
            panelDysplay.Left = 0;
            panelDysplay.Top = 0;

            ResizeLabelDisplay();
        }

        private void InitLabelDisplay()
        {
            this.labelDisplay = new Label();
            labelDisplay.AutoSize = false;
            labelDisplay.TextAlign = ContentAlignment.MiddleCenter;
            labelDisplay.Font = new Font("Arial", 20, FontStyle.Bold);
            labelDisplay.ForeColor = Color.Black;

            panelDysplay.Controls.Add(labelDisplay);
        }
        
        private void ResizeLabelDisplay()
        {
            if (labelDisplay == null)
                return;

            int border = 2;
            labelDisplay.Left = border;
            labelDisplay.Top = border;
            labelDisplay.Width = panelDysplay.Width - (border * 2);
            labelDisplay.Height = panelDysplay.Height - (border * 2);
        }
        
        private Panel panelBots;

        private void InitPanelBots()
        {
            panelBots = new Panel();

            NewBot(panelBots, 0, 0, "1", '1');
            NewBot(panelBots, 1, 0, "2", '2');
            NewBot(panelBots, 2, 0, "3", '3');

            NewBot(panelBots, 0, 1, "4", '4');
            NewBot(panelBots, 1, 1, "5", '5');
            NewBot(panelBots, 2, 1, "6", '6');

            NewBot(panelBots, 0, 2, "7", '7');
            NewBot(panelBots, 1, 2, "8", '8');
            NewBot(panelBots, 2, 2, "9", '9');

            // There is no '.' key.
            NewBot(panelBots, 1, 3, "0", '0');
            // C sends 'x' and clears the whole PIN; this pad has no backspace key.
            NewBotIcon(panelBots, 0, 3, "C", KeyIcons.Blank, this.keyDelete);
            NewBotIcon(panelBots, 2, 3, "OK", KeyIcons.Blank, this.keyEnter);
            NewBotIcon(panelBots, 3, 3, "Esc", KeyIcons.Blank, this.keyEsc);

            this.Controls.Add(panelBots);
        }

        private void ResizePanelBots()
        {
            this.panelBots.Top = this.Height - panelBots.Height;
            this.panelBots.Left = (this.Width - this.panelBots.Width) / 2;
        }

        #endregion

        #region Bots

        /// <summary>
        /// Cria um novo botão.
        /// Preenche suas propriedades e associa o evento click.
        /// </summary>
        /// <param name="panel">Painel onde o botão será colocado.</param>
        /// <param name="x">Coordenada X.</param>
        /// <param name="y">Coordenada Y.</param>
        /// <param name="texto">Texto do botão.</param>
        /// <param name="key">Tecla de resposta do botão.</param>
        private Button NewBot(Panel panel, int x, int y, string texto, char key)
        {
            // Makes a key that spans one cell.
            return NewBot(panel, x, y, 1, texto, key);
        }

        /// <summary>
        /// Cria um novo botão.
        /// Preenche suas propriedades e associa o evento click.
        /// </summary>
        /// <param name="panel">Painel onde o botão será colocado.</param>
        /// <param name="x">Coordenada X.</param>
        /// <param name="y">Coordenada Y.</param>
        /// <param name="xx">Largura em Bots.</param>
        /// <param name="texto">Texto do botão.</param>
        /// <param name="key">Tecla de resposta do botão.</param>
        private Button NewBot(Panel panel, int x, int y, int xx, string texto, char key)
        {
            Button b = new Button();

            b.TextAlign = ContentAlignment.MiddleCenter;
            if (texto.Length > 3)
                b.Font = new Font("Arial", 12, FontStyle.Bold);
            else
                b.Font = new Font("Arial", 20, FontStyle.Bold);
            b.ForeColor = Color.Black;

            this.BotFill(panel, b, x, y, xx, texto, key);

            return b;
        }

        private bgButton NewBotIcon(Panel panel, int x, int y, string texto, Icon icon, char key)
        {
            return NewBotIcon(panel, x, y, 1, texto, icon, key);
        }

        private bgButton NewBotIcon(Panel panel, int x, int y, int xx, string texto, Icon icon, char key)
        {
            bgButton b = new bgButton();
            b.Formato = bgButton.Formatos.Quadrado_75;
            b.Icone = icon;

            this.BotFill(panel, b, x, y, xx, texto, key);

            return b;
        }

        private void BotFill(Panel panel, Button bot, int x, int y, int xx, string texto, char key)
        {
            bot.BackgroundImage = this.botBackImage;
            bot.BackgroundImageLayout = ImageLayout.Stretch;
            bot.Text = texto;
            // A key spanning xx cells also covers the xx-1 gaps between them, so xx = 2 gives 75*2
            // + 3 = 153 pixels.
            bot.Width = (this.botSize * xx) + (this.botMargin * (xx - 1));
            bot.Height = this.botSize;
            bot.Location = new Point(x * (this.botSize + this.botMargin), y * (this.botSize + this.botMargin));
            // MoneyKeyboardBotTag is reused in key mode; bot_Click reads only its Key.
            bot.Tag = new MoneyKeyboardBotTag(key);

            bot.Click += new EventHandler(bot_Click);

            // The panel grows to hold each key, so its size ends at the outermost key.
            if (panel.Width < bot.Left + bot.Width)
                panel.Width = bot.Left + bot.Width;

            if (panel.Height < bot.Top + bot.Height)
                panel.Height = bot.Top + bot.Height;

            panel.Controls.Add(bot);
        }

        private void bot_Click(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            if (b.Tag == null)
                return;
            // Every key on this pad carries a char, so a click is handled just like a call to Key.
            this.Key
                (
                    ((MoneyKeyboardBotTag)b.Tag).Key
                );
        }

        private int botSize = 75;
        private int botMargin = 3;

        private Image botBackImage = null;

        #endregion

        #region Key

        private char keyBackSpace { get { return (char)8; } }
        private char keyDelete { get { return 'x'; } }
        private char keyEnter { get { return (char)13; } }
        private char keyEsc { get { return (char)27; } }

        /// <summary>
        /// Public so a host can feed keys as well. 'x' clears, Enter and Esc raise events, digits
        /// are appended, and any other char is ignored.
        /// </summary>
        public void Key(char key)
        {
            if (key == this.keyDelete)
            {
                SetValor("");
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
                if (key < '0' || key > '9')
                    return;

                // SetValor refuses a fifth digit, so once four digits are entered further presses
                // do nothing.
                this.SetValor(this._valor + key.ToString());
            }
        }

        #endregion

        #region Events

        public delegate void EventOnCancel(object sender);

        /// <summary>
        /// Raised by Enter or the OK key. The PIN is not passed, so a handler reads Valor.
        /// </summary>
        public event EventOnOk OnOk;
        private void RaiseOnOk()
        {
            if (this.OnOk != null)
                this.OnOk(this);
        }

        public delegate void EventOnOk(object sender);

        /// <summary>
        /// Raised by Esc or the Esc key; the entered digits are kept.
        /// </summary>
        public event EventOnCancel OnCancel;
        private void RaiseOnCancel()
        {
            if (this.OnCancel != null)
                this.OnCancel(this);
        }

        #endregion
    }
}
