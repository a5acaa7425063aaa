/*
 * Paints a linear color gradient over the control, then a text string, then an optional bitmap, so
 * the bitmap covers the text where they overlap. The paint rectangle follows the control size
 * through OnResize. Text is centred while the text point holds -1 as Y, which the constructor and
 * the centro position set, and otherwise drawn from that point. Setting the text or its point
 * repaints at once; colors and image changes show only at the next repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WellaVio.Forms.Common
{
    public class ucGradientes : UserControl
    {
        public enum posicao_txt
        {
            centro,
            manual
        };
        private Color _cor1;
        private Color _cor2;
        private string _texto;
        /// <summary>
        /// Paint area at the control's origin; gradient and text layout read it, and OnResize keeps
        /// it equal to the control size.
        /// </summary>
        private Rectangle _tamanho;
        private Point _local_texto;
        private Bitmap _imagem_fundo;
        private Rectangle _pos_imagem_fundo;
        private posicao_txt _posicao_texto;
        private System.ComponentModel.IContainer components = null;

        public Rectangle pos_imagem_fundo
        {
            get { return _pos_imagem_fundo; }
            set { _pos_imagem_fundo = value; }
        }
        public Bitmap imagem_fundo
        {
            get { return _imagem_fundo; }
            set { _imagem_fundo = value; }
        }
        public posicao_txt posicao_texto
        {
            get { return _posicao_texto; }
            // Choosing manual leaves the point unchanged, so the text stays centred until
            // local_texto gets a Y other than -1.
            set
            {
                _posicao_texto = value;
                if (value == posicao_txt.centro)
                    _local_texto = new Point(-1, -1);
            }
        }
        public string texto
        {
            get { return _texto; }
            set { _texto = value; this.Invalidate(); }
        }
        public Color cor1
        {
            get { return _cor1; }
            set { _cor1 = value; }
        }
        public Color cor2
        {
            get { return _cor2; }
            set { _cor2 = value; }
        }
        public Point local_texto
        {
            get { return _local_texto; }
            set { _local_texto = value; this.Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            pinta_gradiente(e.Graphics);
            pinta_texto(_texto, e.Graphics);
            pinta_imagem_fundo(_imagem_fundo, e.Graphics);
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            actualiza_tamanho();
        }
        private void actualiza_tamanho()
        {

            _tamanho = new Rectangle(0, 0, this.Width, this.Height);
        }
        private void pinta_gradiente(Graphics gr)
        {
            // The gradient runs at 10 degrees from cor1 to cor2; an empty area has none.
            if (_tamanho.Width == 0 || _tamanho.Height == 0) return;
            LinearGradientBrush gb = new LinearGradientBrush(_tamanho, _cor1, _cor2, 10f);
            gr.FillRectangle(gb, _tamanho);
        }

        public ucGradientes()
        {
            InitializeComponent();
            inicializa_variaveis();
        }

        private void inicializa_variaveis()
        {
            // Alpha 50 of 255 makes the first gradient color mostly transparent, so the background
            // shows through on that side.
            _cor1 = Color.FromArgb(50, 79, 140, 13);
            _cor2 = Color.White;
            _texto = "Micro I/O";
            _tamanho = new Rectangle(0, 0, this.Width, this.Height);
            _local_texto = new Point(-1, -1);
            _posicao_texto = posicao_txt.centro;
            _imagem_fundo = null;
            // Unlike _tamanho this rectangle is not resized with the control, so the image keeps
            // the construction-time size until pos_imagem_fundo is set.
            _pos_imagem_fundo = new Rectangle(0, 0, this.Width, this.Height);

        }
        private void pinta_imagem_fundo(Bitmap imagem, Graphics gr)
        {
            if (imagem == null) return;
            gr.DrawImage(imagem, _pos_imagem_fundo);

        }
        private void pinta_texto(string texto, Graphics gr)
        {
            SolidBrush s = new SolidBrush(this.ForeColor);
            StringFormat str_form = new StringFormat();
            // The height of one measured "Z" serves as the line height for vertical centring.
            SizeF tam_txt = gr.MeasureString("Z", this.Font);
            float val_y;
            float val_x;
            // Only Y is checked, so a point with Y of -1 centres the text whatever its X is.
            if (_local_texto.Y == -1)
            {
                str_form.Alignment = StringAlignment.Center;
                // Height / 2 is integer division: with Height 41 and a line height of 14, val_y is
                // 20 - 7 = 13.
                val_y = ((this.Height / 2) - tam_txt.Height / 2);
                val_x = _tamanho.X;
            }
            else
            {
                // Manual placement keeps the default near alignment, so text starts at the point,
                // while the layout rectangle keeps the full control size.
                val_x = _local_texto.X;
                val_y = _local_texto.Y;

            }

            RectangleF rect = new RectangleF(val_x, val_y, _tamanho.Width, _tamanho.Height);
            gr.DrawString(texto, this.Font, s, rect, str_form);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

    }
}
