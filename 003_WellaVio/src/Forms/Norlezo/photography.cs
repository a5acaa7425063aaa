/*
 * Shows a bitmap as a WinForms user control, with optional text and an icon drawn over the photo,
 * an optional details panel beside or below it, and an opacity layer on top. The properties only
 * store settings, and some of them also call Invalidate. All drawing happens in OnPaint, which
 * hands the settings to the foto_xy helper and calls it in a fixed order: details panel, photo,
 * icon, text, then the opacity layer over the whole control. The photo area size tamanho_pic is
 * shared by show_details, rectangulo_detalhes, posicao_da_foto and OnPaint, and OnPaint rewrites
 * it on every paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WellaVio.Business.Users;

namespace WellaVio.Forms.Norlezo
{
    /// <summary>
    /// Componente que Mostra uma Imagem
    /// </summary>
    public partial class photography : UserControl
    {
        /// <summary>
        /// Chooses the side show_details grows the control on (right adds 100 to Width, bottom adds
        /// 50 to Height) and where rectangulo_detalhes places the panel.
        /// </summary>
        public enum posicao_detalhes
        {
            direita = 0,
            fundo = 1
        }
        /// <summary>
        /// foto_xy keeps foto, texto, cor_opacidade and opacidade between paints. opacidadex is the
        /// copy returned by the opacidade getter, and the setter keeps the two in step.
        /// </summary>
        private int opacidadex = 100; foto_35_40 foto_xy = new foto_35_40();
        private Bitmap img;
        private string txt;
        private posicoes_texto pos_txt;
        private Color cor_fundo_txt;
        private Color cor_txt;
        /// <summary>
        /// Size of the photo area. The constructor seeds it from the control size, show_details
        /// uses it to restore the size, and OnPaint clamps it or resets it on each paint.
        /// </summary>
        private SizeF tamanho_pic;
        private bool detalhes = false;
        private posicao_detalhes pos_detalhes = posicao_detalhes.direita;
        private Color cor_fundo_detalhes_1;
        private Color cor_fundo_detalhes_2;
        private Color cor_texto_detalhe;
        private Color cor_fundo_detalhe;
        private Icon icon_img;
        private string texto_detalhe;
        private User us = null;

        /// <summary>
        /// Write-only. The value is stored in _isFriend, which only OnPaint's branch without
        /// details reads.
        /// </summary>
        public bool IsFriend
        {
            set
            {
                _isFriend = value;
            }
        }
        /// <summary>
        /// Especifica o texto a ser escrito nos detalhes
        /// </summary>
        [Description("Especifica o texto a ser escrito nos detalhes"), Category("Details")]
        public string texto_detalhes
        {
            get
            {
                return texto_detalhe;
            }
            // This setter does not call Invalidate, so new detail text appears only at the next
            // repaint. The same holds for the detail colours, tamanho_foto and text.
            set
            {
                texto_detalhe = value;
            }
        }
        /// <summary>
        /// Especifica a cor do texto
        /// </summary>
        [Description("Especifica a cor do texto"), Category("Details")]
        public Color Cor_fundo_detalhe
        {
            get
            {
                return cor_fundo_detalhe;
            }
            set
            {
                cor_fundo_detalhe = value;
            }
        }
        /// <summary>
        /// Especifica a cor do texto
        /// </summary>
        [Description("Especifica a cor do texto"), Category("Details")]
        public Color cor_texto_detalhes
        {
            get
            {
                return cor_texto_detalhe;
            }
            set
            {
                cor_texto_detalhe = value;
            }
        }
        /// <summary>
        /// Especifica a posição dos detalhes em relação à foto
        /// </summary>
        [Description("Especifica a posição dos detalhes em relação à foto"), Category("Details")]
        public posicao_detalhes posicao_detalhe
        {
            get
            {
                return pos_detalhes;
            }
            // This setter repaints but does not resize. If show_details is already true, the
            // control keeps the growth made for the old side.
            set
            {
                pos_detalhes = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Mostra/Esconde detalhes
        /// </summary>
        [Description("Mostra/Esconde detalhes"), Category("Details")]
        public bool show_details
        {
            get
            {
                return detalhes;
            }
            // Resizing depends on pos_detalhes at the moment of the call, so set posicao_detalhe
            // first.
            set
            {
                detalhes = value;
                if (!detalhes)
                {
                    // Hiding the details restores the control to the photo size, which drops any
                    // growth added earlier.
                    this.Width = Convert.ToInt32(tamanho_pic.Width);
                    this.Height = Convert.ToInt32(tamanho_pic.Height);
                }
                else
                {
                    // Growth is added to the current size, so setting true twice adds twice. With
                    // the right side, 458 becomes 558 and then 658 wide.
                    switch (pos_detalhes)
                    {
                        case posicao_detalhes.direita:
                            this.Width += 100;
                            break;
                        case posicao_detalhes.fundo:
                            this.Height += 50;
                            break;
                    }
                }
                this.Invalidate();
            }
        }
        /// <summary>
        /// Primeira cor de fundo dos detalhes (Para criar gradiente)
        /// </summary>
        [Description("Primeira cor de fundo dos detalhes (Para criar gradiente)"), Category("Details")]
        public Color cor_fundo_detalhe_1
        {
            get
            {
                return cor_fundo_detalhes_1;
            }
            set
            {
                cor_fundo_detalhes_1 = value;
            }
        }
        /// <summary>
        /// Segunda cor de fundo dos detalhes (Para criar gradiente)
        /// </summary>
        [Description("Segunda cor de fundo dos detalhes (Para criar gradiente)"), Category("Details")]
        public Color cor_fundo_detalhe_2
        {
            get
            {
                return cor_fundo_detalhes_2;
            }
            set
            {
                cor_fundo_detalhes_2 = value;
            }
        }

        /// <summary>
        /// Obtem o rectangulo dos detalhes
        /// </summary>
        /// <returns></returns>
        private Rectangle rectangulo_detalhes()
        {
            // Computes the panel from whatever space the control has beyond the photo. Without
            // growth from show_details that space can be zero or negative.
            Rectangle rect = new Rectangle();
            switch (pos_detalhes)
            {
                case posicao_detalhes.direita:
                    rect.Y = 0;
                    // Right side example: photo 458 wide, control 558 wide. That gives X = 463 and
                    // Width = 558 - 458 - 7 = 93, over the full height.
                    rect.X = Convert.ToInt32(tamanho_pic.Width) + 5;
                    rect.Height = this.Height;
                    rect.Width = this.Width - Convert.ToInt32(tamanho_pic.Width) - 7;
                    break;
                case posicao_detalhes.fundo:
                    // Bottom side example: photo 115 high, control 165 high. That gives Y = 117
                    // and Height = 48, with the width 5 px short of the control.
                    rect.Y = Convert.ToInt32(tamanho_pic.Height) + 2;
                    rect.X = 0;
                    rect.Height = this.Height - Convert.ToInt32(tamanho_pic.Height) - 2;
                    rect.Width = this.Width - 5;
                    break;
            }
            return rect;
        }
        /// <summary>
        /// Define o tamanho da imagem
        /// </summary>
        [Description("Define o tamanho da imagem"), Category("Image")]
        public SizeF tamanho_foto
        {
            get
            {
                return tamanho_pic;
            }
            // The setter has no lasting effect when details are off, because OnPaint then
            // overwrites tamanho_pic with the control size. When details are on, OnPaint clamps it
            // to the control.
            set
            {
                tamanho_pic = value;
            }
        }
        /// <summary>
        /// Define um icone para acompanhar o texto a escrever sobre a imagem
        /// </summary>
        [Description("Define um icone para acompanhar o texto a escrever sobre a imagem"), Category("Image")]
        public Icon icon_image
        {
            get
            {
                return icon_img;
            }
            set
            {
                icon_img = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Define a cor do texto a ser escrito sobre a imagem
        /// </summary>
        [Description("Define a cor do texto a ser escrito sobre a imagem"), Category("Image")]
        public Color cor_texto
        {
            get
            {
                return cor_txt;
            }
            set
            {
                cor_txt = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Define a cor de fundo do texto a ser escrito sobre a imagem
        /// </summary>
        [Description("Define a cor de fundo do texto a ser escrito sobre a imagem"), Category("Image")]
        public Color cor_fundo_texto
        {
            get
            {
                return cor_fundo_txt;
            }
            set
            {
                cor_fundo_txt = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Define a posição do texto a ser escrito sobre a imagem
        /// </summary>
        [Description("Define a posição do texto a ser escrito sobre a imagem"), Category("Image")]
        public posicoes_texto posicao_texto
        {
            get
            {
                return pos_txt;
            }
            set
            {
                pos_txt = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Define o texto a ser escrito sobre a imagem
        /// </summary>
        [Description("Define o texto a ser escrito sobre a imagem"), Category("Image")]
        public string text
        {
            get
            {
                return txt;
            }
            set
            {
                txt = value;
            }
        }
        /// <summary>
        /// Imagem a ser mostrada
        /// </summary>
        [Description("Imagem a ser mostrada"), Category("Imagem")]
        public Bitmap image
        {
            get
            {
                return img;
            }
            set
            {
                img = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Define a posição da imagem
        /// </summary>
        /// <param name="gr">Objecto Graphics</param>
        /// <returns>Posição da foto (Rectangle)</returns>
        private Rectangle posicao_da_foto(System.Drawing.Graphics gr)
        {
            // The rectangle is shared by the icon and the text in OnPaint. For topo and centro it
            // has the full photo size, shifted down, so it can reach past the photo.
            Rectangle rect = new Rectangle();
            SizeF sz;
            // Line height of one character in the control's font. Only the fundo case uses it.
            sz = gr.MeasureString("A", this.Font);
            switch (pos_txt)
            {
                case posicoes_texto.topo:
                    rect = new Rectangle(0, 10, Convert.ToInt32(tamanho_pic.Width), Convert.ToInt32(tamanho_pic.Height));
                    break;
                case posicoes_texto.centro:
                    // Centro starts halfway down. For a photo 115 high, Y = Convert.ToInt32(57.5)
                    // = 58, because Convert rounds half to even.
                    rect = new Rectangle(0, Convert.ToInt32(tamanho_pic.Height / 2), Convert.ToInt32(tamanho_pic.Width), Convert.ToInt32(tamanho_pic.Height));
                    break;
                case posicoes_texto.fundo:
                    // Fundo example: photo 115 high with a line height of 13 gives Y = 115 - 13 -
                    // 15 = 87 and a height of one line.
                    rect = new Rectangle(0, Convert.ToInt32(tamanho_pic.Height - sz.Height - 15), Convert.ToInt32(tamanho_pic.Width), Convert.ToInt32(sz.Height));
                    break;
            }
            return rect;
        }
        /// <summary>
        /// Define a opacidade do componente (0-100)
        /// </summary>
        [Description("Define a opacidade do componente (0-100)"), Category("General")]
        public int opacidade
        {
            get
            {
                return opacidadex;
            }
            // The value is forwarded unchanged to foto_xy. The 0-100 range from the description is
            // not checked here.
            set
            {
                opacidadex = value;
                foto_xy.opacidade = value;
            }
        }
        /// <summary>
        /// Construtor por defeito
        /// </summary>
        public photography()
        {
            InitializeComponent();
            pos_txt = posicoes_texto.centro;
            cor_fundo_txt = Color.White;
            opacidadex = 100;
            // This runs after InitializeComponent, so the photo area starts at the designer size
            // of 458x115.
            tamanho_pic = new SizeF(this.Width, this.Height);
            cor_fundo_detalhes_1 = Color.AliceBlue;
            cor_fundo_detalhes_2 = Color.Gray;
            cor_texto_detalhe = Color.FromArgb(66,66,66);
        }

        [Browsable(false)]
        public User user
        {
            // Used only as the last argument to pinta_detalhes, so it matters only while details
            // are shown.
            get => us;
            set => us = value;
        }

        public enum posicoes_texto
        {
            /// <summary>
            /// Posição no topo da foto
            /// </summary>
            topo = 0,
            /// <summary>
            /// Posição ao centro da foto
            /// </summary>
            centro = 1,
            /// <summary>
            /// Posição em baixo
            /// </summary>
            fundo = 2
        }
        /// <summary>
        /// Evento Paint Modificado do componente
        /// </summary>
        /// <param name="e">Argumentos do evento</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Parent.BackColor is read here and passed to every pinta call, so the control must
            // have a parent whenever it paints.
            foto_xy.cor_opacidade = this.Parent.BackColor;
            foto_xy.texto = txt;
            if (img == null)
            {
                // After null is assigned, img takes whatever foto_xy.foto then returns, and that
                // value is kept for later paints.
                foto_xy.foto = null;
                img = foto_xy.foto;
            }
            else
                foto_xy.foto = img;
            if (detalhes)
            {
                // Clamps the photo area so it never exceeds the control, for example after the
                // control is shrunk while details are on.
                if (tamanho_pic.Height > this.Height)
                    tamanho_pic.Height = this.Height;
                if (tamanho_pic.Width > this.Width)
                    tamanho_pic.Width = this.Width;
                // The details panel is painted before the photo, so the photo is drawn over any
                // overlap with the panel.
                foto_xy.pinta_detalhes(this.Parent.BackColor, e.Graphics, rectangulo_detalhes(), this.Font, cor_texto_detalhe, cor_fundo_detalhes_1, cor_fundo_detalhes_2, texto_detalhe, us);
                foto_xy.pinta_foto(this.Parent.BackColor, e.Graphics, new Rectangle(0, 0, Convert.ToInt32(tamanho_pic.Width), Convert.ToInt32(tamanho_pic.Height)));
            }
            else
            {
                // Without details, the photo area follows the control size on every paint, which
                // discards any value set through tamanho_foto.
                tamanho_pic.Width = this.Width;
                this.tamanho_pic.Height = _isFriend ? (float)this.Height : this.Height;
                // The photo rectangle is 3 px narrower than the control.
                foto_xy.pinta_foto(this.Parent.BackColor, e.Graphics, new Rectangle(0, 0, Convert.ToInt32(tamanho_pic.Width) - 3, Convert.ToInt32(tamanho_pic.Height)));
            }
            // The icon and then the text are drawn at the same rectangle from posicao_da_foto,
            // which is computed once for each call.
            foto_xy.escreve_icone(icon_img, e.Graphics, posicao_da_foto(e.Graphics));
            foto_xy.shadow_text(e.Graphics, txt, posicao_da_foto(e.Graphics), this.Font, cor_txt, cor_fundo_txt);
            // Opacity is applied last and over the full control bounds, so it also covers the
            // details panel, the icon and the text.
            foto_xy.cria_opacidade(e.Graphics, new Rectangle(0, 0, this.Width, this.Height));
        }
        bool _NeedAcompanhante = false;
        bool _isFriend = false;
        public DateTime AcessDate { get; set; }
        /// <summary>
        /// Componentes
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Destrói o componente
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is released. The Bitmap and Icon held in fields are
            // not disposed here.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inicializa os componentes
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // photography
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "photography";
            this.Size = new System.Drawing.Size(458, 115);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Hidden from the Properties window, and the getter and setter only pass through to the
        /// base control.
        /// </summary>
        [Browsable(false)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // Unset, the background takes the parent's colour.
                base.BackColor = value;
            }
        }
        /// <summary>
        /// Also hidden from the designer. OnPaint never draws it; the photo comes from the image
        /// property.
        /// </summary>
        [Browsable(false)]
        public override Image BackgroundImage { get => base.BackgroundImage; set => base.BackgroundImage = value; }
    }
}
