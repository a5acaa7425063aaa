/*
 * A user control that paints a person card in OnPaint. The photo is on the left, scaled to the
 * control's height. On the right is a rounded panel with a white-to-cor_fundo gradient that holds
 * the name and, when one is set, a shortcut key. Of the stored properties, only foto, cor_fundo,
 * tecla_atalho and texto change what is drawn; the others, such as id, Reason, User and the two
 * external objects, just hold values for callers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WellaVio.Resources;
using WellaVio.Strings;
using System.Drawing.Drawing2D;
using WellaVio.Business.Users;

namespace WellaVio.Forms.Norlezo
{
	public class photo_small : System.Windows.Forms.UserControl
	{
		private object movimentoLinha = null;
		private System.Drawing.Bitmap fotografia = null;
		private bool birthday = false;
		private bool message = false;
		/// <summary>
		/// The name drawn in the panel; texto reads and writes this same field.
		/// </summary>
		public string pessoa_nome = "Unnamed";
		/// <summary>
		/// End colour of the panel gradient, exposed as cor_fundo.
		/// </summary>
		private System.Drawing.Color cor_fundoX = Color.FromArgb(247, 131, 115);
		private System.Drawing.RectangleF espaco_ocupado_por_mensagens;

        object razao = null;
        public object Reason
        {
            get
            {
                return razao;
            }
            set
            {
                razao = value;
            }
        }

        private string atalho = "";
		private Int64 id_foto = 0;

        object objecto_externo1 = null;
        object objecto_externo2 = null;

		public photo_small()
		{
			InitializeComponent();
		}
        public object external_object1
        {
            get
            {
                return objecto_externo1;
            }
            set
            {
                objecto_externo1 = value;
            }
        }

        public object external_object2
        {
            get
            {
                return objecto_externo2;
            }
            set
            {
                objecto_externo2 = value;
            }
        }

        string _turmanome = "";

        public string nome_turma
        {
            get
            {
                return _turmanome;
            }
            set
            {
                _turmanome = value;
            }
        }

        long _utilizadorprocesso = 0;

        public long utilizador_processo
        {
            get
            {
                return _utilizadorprocesso;
            }
            set
            {
                _utilizadorprocesso = value;
            }
        }
        int indice_erro = 0;

        public int index_erro
        {
            get
            {
                return indice_erro;
            }
            set
            {
                indice_erro = value;
            }
        }

        private void fotos_Load(object sender, System.EventArgs e)
		{
		}

		public Color cor_fundo
		{
			get
			{
				return cor_fundoX;
			}
			set
			{
				cor_fundoX = value;
			}
		}


		public string texto
		{
			get
			{
				return pessoa_nome;
			}
			set
			{
				pessoa_nome = value;
			}
		}
		public Bitmap foto
		{
			get
			{
				return fotografia;
			}
			set
			{
				fotografia = value;
			}
		}


		public bool aniversario
		{
			get
			{
				return birthday;
			}
			set
			{
				birthday = value;
			}
		}
		public bool mensagens
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
			}
		}


		public string tecla_atalho 
		{
			get
			{
				return atalho; 
			}
			set
			{
				atalho = value;
			}
		}

		public Int64 id
		{
			get
			{
				return id_foto;
			}
			set
			{
				id_foto = value;
			}
		}

        WellaVio.Business.Users.User us = null;

        public Business.Users.User User
        {
            get
            {
                return us;
            }
            set
            {
                us = value;
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
            // Sizes come from the control. The photo is Height - 10 tall and that height / 1.17
            // wide. The panel starts 10 pixels right of the photo and is 20 narrower than the
            // remaining width. At the default 486×150 the photo is 140×119 (119.66 truncated),
            // largura_nome is 367, and the panel starts at x 129 and is 347 wide.
            int altura_foto = Height - 10;

			int largura_foto = (int)(altura_foto / 1.17);
			int largura_nome = Width - largura_foto;
			int topo_largura = largura_foto + 10;
			int y_em_baixo = 105;

			base.OnPaint (e);

			System.Drawing.SolidBrush textBrush1 = new SolidBrush(Color.Gray);
			System.Drawing.Pen pn1 = new System.Drawing.Pen(BackColor, 4);
			System.Drawing.Pen pen = new System.Drawing.Pen(Color.Gray, 1);
			System.Drawing.Pen caixa1 = new System.Drawing.Pen(Color.Gray, 1);
			System.Drawing.Pen caixa2 = new System.Drawing.Pen(Color.FromArgb(130, 130, 130), 1);
			System.Drawing.Pen caixa3 = new System.Drawing.Pen(Color.FromArgb(180, 180, 180), 1);
			System.Drawing.Pen caixa4 = new System.Drawing.Pen(Color.FromArgb(230, 230, 230), 1);
            System.Drawing.Extended.ExtendedGraphics extended = new System.Drawing.Extended.ExtendedGraphics(e.Graphics);

			// When no photo is set, the fallback resource is fetched again on every paint.
			if (fotografia == null)
                e.Graphics.DrawImage(WellaVio.Resources.Resources1.GetBitmap("foto_defeito"), 1, 1, largura_foto, altura_foto);
			else
                e.Graphics.DrawImage(fotografia, 1, 1, largura_foto, altura_foto);

            // A 4-pixel ring in BackColor is drawn over the photo's edges. Then three grey lines,
            // lightening from 130 to 230, and a gray outline form the frame.
            extended.DrawRoundRectangle(pn1, 0, 0, largura_foto + 1, altura_foto + 1, 7);
            extended.DrawRoundRectangle(caixa2, 2, 2, largura_foto - 2, altura_foto - 3, 7);
            extended.DrawRoundRectangle(caixa3, 2, 2, largura_foto - 1, altura_foto - 3, 7);
            extended.DrawRoundRectangle(caixa4, 2, 2, largura_foto, altura_foto - 3, 7);
            extended.DrawRoundRectangle(pen, 2, 2, largura_foto - 3, altura_foto - 3, 7);

            // The same lightening lines, each one pixel wider than the last, outline the panel
            // before the gradient fill covers the inside. The gray outline is drawn after the
            // fill, on top of it.
            extended.DrawRoundRectangle(caixa2, topo_largura, 2, largura_nome - 20 + 1, altura_foto - 3, 7);
            extended.DrawRoundRectangle(caixa3, topo_largura, 2, largura_nome - 20 + 2, altura_foto - 3, 7);
            extended.DrawRoundRectangle(caixa4, topo_largura, 2, largura_nome - 20 + 3, altura_foto - 3, 7);


			// The gradient runs diagonally; at default size it goes from (129, 2) to (478, 266),
			// well below the panel's bottom at y 139. The panel therefore shows only part of the
			// blend toward cor_fundoX.
			LinearGradientBrush canetagradiente = new LinearGradientBrush(new Point(topo_largura, 2), new Point(largura_nome - 20 + 2 + topo_largura, altura_foto - 3 + topo_largura),
				Color.White, cor_fundoX);

            extended.FillRoundRectangle(canetagradiente, topo_largura, 2, largura_nome - 20, altura_foto - 3, 7);
            extended.DrawRoundRectangle(pen, topo_largura, 2, largura_nome - 20, altura_foto - 3, 7);

            // An empty tecla_atalho draws nothing. Otherwise the key is drawn in white 16-point
            // bold, 80 pixels from the right edge and 30 above the photo's bottom, which is (406,
            // 110) at default size.
            if (atalho.Length > 0)
                e.Graphics.DrawString(atalho, new System.Drawing.Font(Font.FontFamily, 16, FontStyle.Bold), new SolidBrush(Color.White), new PointF(Width - 80, altura_foto - 30));

           // The name wraps inside a box that starts 9 pixels into the panel and is 40 narrower
           // than largura_nome, 327 wide at default size.
           System.Drawing.RectangleF nome = new RectangleF(topo_largura + 9, 6,
				largura_nome - 40, altura_foto - 8);
			System.Drawing.Font fonte = new System.Drawing.Font("Microsoft Sans Serif", 11, FontStyle.Bold, GraphicsUnit.Point, (byte)(0));
            
			int indexaux = 0;
			
			
			indexaux = pessoa_nome.IndexOf(" ");
			

			e.Graphics.DrawString(pessoa_nome, fonte, textBrush1, nome);
			if (birthday == true)
			{
				y_em_baixo = y_em_baixo - 30;	
			}
			if (message == true)
			{
					int y = y_em_baixo - 30;
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// DoubleBuffered makes the layered drawing in OnPaint reach the screen in one step. The
		/// 486×150 size set here gives the default-size figures traced in OnPaint.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// photo_small
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.DoubleBuffered = true;
			this.Name = "photo_small";
			this.Size = new System.Drawing.Size(486, 150);
			this.Load += new System.EventHandler(this.fotos_Load);

			this.ResumeLayout(false);

		}
		#endregion
	}
}
