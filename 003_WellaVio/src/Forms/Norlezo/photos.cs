/*
 * Paints a person's photo card as a custom-drawn control: the photo, or a shared default image, in
 * a rounded bevelled frame, a lower panel with optional candle, message and fine icons laid out
 * right to left, and an optional frame when a class name is set. The four icon bitmaps are static
 * and loaded once, by whichever instance is constructed first. Most property setters only store a
 * value, and only the opacity setter repaints, so callers must invalidate after other changes. The
 * background color is copied from the parent on Load and used for the corner border and the fade
 * overlay.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WellaVio.Business.Users;
using WellaVio.Forms;
using System.Drawing.Extended;
using WellaVio.Resources;

namespace WellaVio.Forms.Norlezo {
    public class photos : UserControl {

        private static Bitmap ImgMessage;
        private static Bitmap ImgVela;
        private static Bitmap ImgFotoDefeito;
        private static Bitmap ImgMulta;

        private Color cor_fundo;
        /// <summary>
        /// Set to the message icon's area each time that icon is painted and left unchanged when it
        /// is not.
        /// </summary>
        private RectangleF espaco_ocupado_por_mensagens;

        /// <summary>
        /// Alpha of the fade overlay drawn last in OnPaint, from 255 (fully covered) to 0 (no
        /// overlay), while opacidadex keeps the opacity as a percentage.
        /// </summary>
        int mascara_opacidade = 0;
        int opacidadex = 100;

        User ut = null;
        object ml = null;

        public User User {
            set { ut = value; }
            get { return ut; }
        }

        /// <summary>
        /// The formula reduces to 255 × (1 − p/100). For p = 50 it gives 127.5, which
        /// Convert.ToInt32 rounds to even as 128, and for p = 25 it gives 191. Values at or below 0
        /// store 0 with alpha 255, and values above 100 store 100 with alpha 0.
        /// </summary>
        public int opacidade {
            set {
                opacidadex = value;
                mascara_opacidade = value;

                if (mascara_opacidade <= 0) {
                    mascara_opacidade = 255;
                    opacidadex = 0;
                } else if (mascara_opacidade > 100) {
                    mascara_opacidade = 0;
                    opacidadex = 100;
                } else mascara_opacidade = Convert.ToInt32(255.0f - (255.0f / (100.0f / (Convert.ToDouble(opacidadex)))));

                this.Invalidate();
            }
            get { return opacidadex; }
        }



        Color refeicao_cor = Color.Gray;
        public Color cor_refeicao {
            set { refeicao_cor = value; }
            get { return refeicao_cor; }
        }

        Bitmap fotografia = null;
        bool birthday = false;
        bool message = false;
        bool multasn = false;
        int refeicoes = 0;
        public string pessoa_nome = "";
        long _utilizadorprocesso = 0;
        string _turmanome = "";
        string _pratonome = "";

        public long utilizador_processo {
            set { _utilizadorprocesso = value; }
            get {
                return _utilizadorprocesso;
            }
        }
        public string nome_pessoa {
            set { pessoa_nome = value; }
            get {
                return pessoa_nome;
            }
        }
        public string nome_turma {
            set { _turmanome = value; }
            get {
                return _turmanome;
            }
        }
        public string nome_prato {
            set { _pratonome = value; }
            get { return _pratonome; }
        }

        public Bitmap foto {
            set { fotografia = value; }
            get { return fotografia; }
        }

        public bool aniversario {
            set { birthday = value; }
            get { return birthday; }
        }

        public int quantidade {
            set { refeicoes = value; }
            get { return refeicoes; }
        }

        public bool multa {
            set { multasn = value; }
            get { return multasn; }
        }

        public bool mensagens {
            set { message = value; }
            get { return message; }
        }

        /// <summary>
        /// The null checks run for every instance, but only the first one loads, because the
        /// bitmaps are static.
        /// </summary>
        public photos() {
            InitializeComponent();

            // loads images
            if (ImgFotoDefeito == null) ImgFotoDefeito = Resources1.GetBitmap("photo_default");
            if (ImgMessage == null) ImgMessage = Resources1.GetBitmap("message");
            if (ImgMulta == null) ImgMulta = Resources1.GetBitmap("multa");
            if (ImgVela == null) ImgVela = Resources1.GetBitmap("vela");
        }

        private void photos_Load(object sender, EventArgs e) {
            // Parent must be set by Load, or this throws.
            cor_fundo = this.Parent.BackColor;
            this.BackColor = cor_fundo;
        }


        protected override void OnPaint(PaintEventArgs e) {
            // Right anchor of the icon row, so the first icon lands at x = 70.
            int jx = 85;
            base.OnPaint(e);

            Pen borda_desenho = new Pen(cor_fundo, 4);
            Pen borda1 = new Pen(Color.Gray, 1);
            Pen borda2 = new Pen(Color.Gray, 1);

            Pen borda3 = new Pen(Color.FromArgb(130, 130, 130), 1);
            Pen borda4 = new Pen(Color.FromArgb(180, 180, 180), 1);
            Pen borda5 = new Pen(Color.FromArgb(230, 230, 230), 1);


            ExtendedGraphics g = new ExtendedGraphics(e.Graphics);

            // With the default 129×150 size, the photo area is 119×86.
            if (fotografia == null) {
                e.Graphics.DrawImage(ImgFotoDefeito, 1, 1, Size.Width - 10, Size.Height - 64);
            } else {
                e.Graphics.DrawImage(fotografia, 1, 1, Size.Width - 10, Size.Height - 64);
            }

            // The 4-pixel pen in the background color trims the photo's corners to a rounded
            // shape. The three grays, each drawn one pixel wider, then give a bevel.
            g.DrawRoundRectangle(borda_desenho, 0, 0, Size.Width - 9, Size.Height - 65, 7);
            g.DrawRoundRectangle(borda3, 2, 2, Size.Width - 12, Size.Height - 68, 7);
            g.DrawRoundRectangle(borda4, 2, 2, Size.Width - 11, Size.Height - 68, 7);
            g.DrawRoundRectangle(borda5, 2, 2, Size.Width - 10, Size.Height - 68, 7);
            g.DrawRoundRectangle(borda2, 2, 2, Size.Width - 13, Size.Height - 68, 7);

            g.DrawRoundRectangle(borda3, 2, Size.Height - 61, Size.Width - 12, 60, 7);
            g.DrawRoundRectangle(borda4, 2, Size.Height - 61, Size.Width - 11, 60, 7);
            g.DrawRoundRectangle(borda5, 2, Size.Height - 61, Size.Width - 10, 60, 7);
            ExtendedGraphics g2 = new ExtendedGraphics(e.Graphics);

            g2.DrawRoundRectangle(borda1, 2, Size.Height - 61, Size.Width - 13, 60, 7);

            int primeiro_espaco = pessoa_nome.IndexOf(" ");

            // Keeps the first and last words, so "Aa Bb Cc" becomes "Aa Cc". It rewrites the
            // public field, and a second pass leaves the result unchanged. Names with no space, or
            // whose first space is at index 0, are left as they are.
            if (pessoa_nome.Length > 0 && primeiro_espaco > 0) pessoa_nome = pessoa_nome.Substring(0, primeiro_espaco) + pessoa_nome.Substring(pessoa_nome.LastIndexOf(" "), pessoa_nome.Length - pessoa_nome.LastIndexOf(" "));

            // Splits the lower panel, and the icons are drawn just below this line.
            e.Graphics.DrawLine(borda2, 2, Size.Height - 35, Size.Width - 12, Size.Height - 35);

            // Each shown icon moves the next one 30 pixels left. With all three set, the candle is
            // at 70, the message at 40 and the fine at 10. Without the candle, the message takes
            // 70.
            int x_icone = jx - 15;


            if (birthday) {
                e.Graphics.DrawImage(ImgVela, x_icone, Size.Height - 34);
                x_icone -= 30;
            }

            if (message) {
                espaco_ocupado_por_mensagens = new RectangleF(x_icone, Size.Height - 34, x_icone + ImgMessage.Width, Size.Height - 34 + ImgMessage.Height);

                e.Graphics.DrawImage(ImgMessage, x_icone, Size.Height - 34);
                x_icone -= 30;
            }

            if (multasn) {
                e.Graphics.DrawImage(ImgMulta, x_icone, Size.Height - 34);
                x_icone -= 30;
            }

            // The 25-pixel frame ends at Height − 66, so it overlaps the bottom of the photo area.
            if (!string.IsNullOrEmpty(_turmanome)) {
                g.DrawRoundRectangle(new Pen(Color.Gray, 1), 3, Size.Height - 91, Size.Width - 14, 25, 7);
            }

            // Drawn last so that it fades the whole card toward the background. At opacity 100 the
            // alpha is 0 and nothing shows.
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(mascara_opacidade, cor_fundo)), new Rectangle(0, 0, Size.Width -2, Size.Height - 2));


        }

        /// <summary>
        /// DoubleBuffered avoids flicker from the many overlapping draws in OnPaint.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.DoubleBuffered = true;
            this.Name = "photos";
            this.Size = new Size(129, 150);
            this.Load += new EventHandler(this.photos_Load);
            this.ResumeLayout(false);
        }

    }


}
