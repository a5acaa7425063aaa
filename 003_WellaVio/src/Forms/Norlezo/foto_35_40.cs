/*
 * Draws the parts of a photo card onto a caller's Graphics: a framed photo, a details box, a
 * coloured overlay, an icon and shadowed text. The instance holds the state these calls share: the
 * photo (falling back to a cached default bitmap), the overlay colour, the alpha derived from
 * opacidade, and the StringFormat used by shadow_text. Callers set foto, cor_opacidade and
 * opacidade first, then call the paint methods in the layering order they need, since each one
 * draws over what is already there.
 */
using System;
using System.Drawing;
using WellaVio.Business.Users;
using WellaVio.Resources;
using System.Windows.Forms;

namespace WellaVio.Forms.Norlezo
{
    class foto_35_40
    {
        /// <summary>
        /// Colour of the cria_opacidade overlay; the overlay's alpha comes from mascara_opacidade,
        /// not from this colour.
        /// </summary>
        private System.Drawing.Color cores_opacidade;
        private Bitmap foto_por_defeito = null;

        public Color cor_opacidade
        {
            get
            {
                return cores_opacidade;
            }
            set
            {
                cores_opacidade = value;
            }
        }
        /// <summary>
        /// Overlay alpha, kept as the inverse of opacidadex: its starting value of 0 matches the
        /// default opacidade of 100, so a new instance's overlay is fully transparent.
        /// </summary>
        int mascara_opacidade = 0;
        int opacidadex = 100;
        public int opacidade
        {
            get
            {
                return opacidadex;
            }
            // Clamps the value to 0..100 and maps it to alpha as 255 - 255/(100/value), which is
            // 255·(1 - value/100). For 50: 100/50 = 2, 255/2 = 127.5, 255 - 127.5 = 127.5, and
            // Convert.ToInt32 rounds that to 128. For 25 the result is 191. A value of 0 or less
            // stores 0 with alpha 255, a solid overlay. A value above 100 stores 100 with alpha 0.
            set
            {
                opacidadex = value;
                mascara_opacidade = value;
                if (mascara_opacidade <= 0)
                {
                    mascara_opacidade = 255;
                    opacidadex = 0;
                }
                else
                {
                    if (mascara_opacidade > 100)
                    {
                        mascara_opacidade = 0;
                        opacidadex = 100;
                    }
                    else
                        mascara_opacidade = Convert.ToInt32(255 - (255 / (100 / (Convert.ToDouble(opacidadex)))));
                }
            }
        }

        private Bitmap fotografia = null;
        public string txt = "";
        public string texto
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
        /// The formato_texto initializer runs before this constructor body, so the Near alignment
        /// that shadow_text uses is set here on a StringFormat that already exists.
        /// </summary>
        public foto_35_40()
        {
            formato_texto.Alignment = StringAlignment.Near;
        }

        int _TamanhoInformacao = 180;

        public int TamanhoInformacao
        {
            get
            {
                return _TamanhoInformacao;
            }
            set
            {
                _TamanhoInformacao = value;
            }
        }

        /// <summary>
        /// With no photo set, pinta_foto draws the default bitmap and shadow_text uses a one-pixel
        /// shadow instead of two.
        /// </summary>
        public Bitmap foto
        {
            get
            {
                return fotografia;
            }
            set
            {
                if (value == null)
                    fotografia = null;
                else
                    fotografia = value;

            }
        }
        Business.Users.User ut = null;
        public WellaVio.Business.Users.User User
        {
            get
            {
                return ut;
            }
            set
            {
                ut = value;
            }
        }

        /// <summary>
        /// Draws the layered rounded frame and the gradient fill, then either texto_detalhes alone
        /// (when ut is null) or up to four stacked lines. The parameter ut hides the User field, so
        /// only the argument decides the layout. The Name line shows the Windows account name from
        /// SystemInformation, not data from ut.
        /// </summary>
        public void pinta_detalhes(Color cor_pai, Graphics gr, Rectangle coordenadas, Font f, Color cor_texto, Color cor_fundo_detalhes_1, Color cor_fundo_detalhes_2, string texto_detalhes, WellaVio.Business.Users.User ut)
        {
            System.Drawing.Drawing2D.LinearGradientBrush b = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(coordenadas.X - 1, coordenadas.Y - 1), new Point(coordenadas.Width + coordenadas.X, coordenadas.Height + 1 + coordenadas.Y + coordenadas.X), cor_fundo_detalhes_1, cor_fundo_detalhes_2);
            Rectangle r = new Rectangle(coordenadas.X + 1, coordenadas.Y + 1, coordenadas.Width + 1, coordenadas.Height + 1);
            Pen pn1 = new Pen(cor_pai, 4);
            Pen pn2 = new Pen(Color.Gray, 1);
            Pen pn3 = new Pen(Color.FromArgb(130, 130, 130), 1);
            Pen pn4 = new Pen(Color.FromArgb(180, 180, 180), 1);
            Pen pn5 = new Pen(Color.FromArgb(230, 230, 230), 1);
            string hostname = SystemInformation.ComputerName;
            string username = SystemInformation.UserName;
            System.Net.IPHostEntry host;
            string localIP = "?";
            // Looks up this machine's own host name through DNS on every call. The loop keeps the
            // last IPv4 (InterNetwork) address, and localIP stays "?" when there is none.
            host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            foreach (System.Net.IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    localIP = ip.ToString();
                }
            }

            System.Drawing.Extended.ExtendedGraphics extended = new System.Drawing.Extended.ExtendedGraphics(gr);

            // First a 4-pixel ring in cor_pai, then grey lines of widths Width-2, Width-1 and
            // Width that lighten from 130 to 230, then the gradient fill, and last a gray outline
            // on top of the fill.
            extended.DrawRoundRectangle(pn1, coordenadas.X, coordenadas.Y, coordenadas.Width + 1, coordenadas.Height + 1, 7);
            extended.DrawRoundRectangle(pn3, coordenadas.X + 1, coordenadas.Y + 1, coordenadas.Width - 2, coordenadas.Height - 3, 7);
            extended.DrawRoundRectangle(pn4, coordenadas.X + 1, coordenadas.Y + 1, coordenadas.Width - 1, coordenadas.Height - 3, 7);
            extended.DrawRoundRectangle(pn5, coordenadas.X + 1, coordenadas.Y + 1, coordenadas.Width, coordenadas.Height - 3, 7);
            extended.FillRoundRectangle(b, coordenadas.X + 1, coordenadas.Y + 1, coordenadas.Width - 3, coordenadas.Height - 3, 7);
            extended.DrawRoundRectangle(pn2, coordenadas.X + 1, coordenadas.Y + 1, coordenadas.Width - 3, coordenadas.Height - 3, 7);

            if (ut == null)
            {
                gr.DrawString(texto_detalhes, f, new SolidBrush(cor_texto), new RectangleF(coordenadas.Left + 10, coordenadas.Top + 10, coordenadas.Width - 10, coordenadas.Height - 10));
            }
            else
            {
                // Each line sits f.Height + 2 below the one before, starting 5 pixels down, and is
                // drawn only if its bottom fits within Height - 8 (Height - 2 for the last line).
                // With f.Height 15 and Height 60, the offsets 5, 22, 39 and 56 give bottoms 20,
                // 37, 54 and 71. PC Name and Name are drawn; IP (54 > 52) and the details line (71
                // > 58) are skipped.
                int deltapos = 5;
                if (f.Height + deltapos <= (coordenadas.Height - 8))
                    gr.DrawString("PC Name: " + hostname.ToString(), f, new SolidBrush(cor_texto), new RectangleF(coordenadas.Left + 10, coordenadas.Top + deltapos, coordenadas.Width - 10, f.Height + 2));

                int posicao_y = deltapos + f.Height + 2;
                if (f.Height + posicao_y <= (coordenadas.Height - 8))
                    gr.DrawString("Name: " + username.ToString(), f, new SolidBrush(cor_texto), new RectangleF(coordenadas.Left + 10, coordenadas.Top + posicao_y, coordenadas.Width - 10, f.Height + 2));

                int posicao_y1 = posicao_y + f.Height + 2;
                if (f.Height + posicao_y1 <= (coordenadas.Height - 8))
                    gr.DrawString("IP: " + localIP.ToString(), f, new SolidBrush(cor_texto), new RectangleF(coordenadas.Left + 10, coordenadas.Top + posicao_y1, coordenadas.Width - 10, f.Height + 2));

                int posicao_y2 = posicao_y1 + f.Height + 2;
                if ((f.Height + posicao_y2) <= (coordenadas.Height - 2))
                    gr.DrawString(texto_detalhes, f, new SolidBrush(cor_texto), new RectangleF(coordenadas.Left + 10, coordenadas.Top + posicao_y2, coordenadas.Width - 10, f.Height + 2));
            }


            // The pens and the gradient brush are created on every call and released before
            // returning.
            pn1.Dispose();
            pn2.Dispose();
            pn3.Dispose();
            pn4.Dispose();
            pn5.Dispose();
            b.Dispose();
        }

        /// <summary>
        /// Draws the photo, or the default bitmap, and then the frame over it. Any exception is
        /// passed to bgApplicationBase.Log and is not rethrown, so a failed call leaves only what
        /// was already drawn.
        /// </summary>
        public void pinta_foto(Color cor_fundo, Graphics gr, Rectangle coordenadas)
        {
            try
            {
                Rectangle r = new Rectangle(coordenadas.X, coordenadas.Y + 2, coordenadas.Width - coordenadas.X, coordenadas.Height - coordenadas.Y - 1);
                Pen pn1 = new Pen(cor_fundo, 4);
                Pen pn2 = new Pen(Color.Gray, 1);
                Pen pn3 = new Pen(Color.FromArgb(0, 0, 0), 1);
                Pen pn4 = new Pen(Color.FromArgb(130, 130, 130), 1);
                Pen pn5 = new Pen(Color.FromArgb(180, 180, 180), 1);
                Pen pn6 = new Pen(Color.FromArgb(230, 230, 230), 1);
                System.Drawing.Extended.ExtendedGraphics extended = new System.Drawing.Extended.ExtendedGraphics(gr);


                if (fotografia == null)
                {
                    // The default resource is loaded once per instance; later calls reuse
                    // foto_por_defeito.
                    if (foto_por_defeito == null)
                        foto_por_defeito = WellaVio.Resources.Resources1.GetBitmap("photo_default");
                    gr.DrawImage(foto_por_defeito, r);

                }
                else
                {
                    gr.DrawImage(fotografia, r);
                }
                // Unlike the inner grey lines, which are inset by 2 from coordenadas, the 4-pixel
                // ring starts at 0,0 whatever coordenadas.X and Y are.
                extended.DrawRoundRectangle(pn1, 0, 0, coordenadas.Width + 1, coordenadas.Height + 1, 7);
                extended.DrawRoundRectangle(pn4, coordenadas.X + 2, coordenadas.Y + 2, coordenadas.Width - 2, coordenadas.Height - 3, 7);
                extended.DrawRoundRectangle(pn5, coordenadas.X + 2, coordenadas.Y + 2, coordenadas.Width - 1, coordenadas.Height - 3, 7);
                extended.DrawRoundRectangle(pn5, coordenadas.X + 2, coordenadas.Y + 2, coordenadas.Width, coordenadas.Height - 3, 7);
                extended.DrawRoundRectangle(pn2, coordenadas.X + 2, coordenadas.Y + 2, coordenadas.Width - 3, coordenadas.Height - 3, 7);

                pn1.Dispose();
                pn2.Dispose();
                pn3.Dispose();
                pn4.Dispose();
                pn5.Dispose();
                pn6.Dispose();
            }
            catch (Exception erro)
            {
                WellaVio.Applications.bgApplicationBase.Log("ERROR multi function entertainment fotos(draw_photo): " + erro.ToString());
            }
        }

        /// <summary>
        /// Fills with cor_opacidade at alpha mascara_opacidade: opacidade 100 leaves the area
        /// untouched (alpha 0), and 0 paints it solid (alpha 255). It tints only what was drawn
        /// before it.
        /// </summary>
        public void cria_opacidade(Graphics gr, Rectangle coordenadas)
        {
            gr.FillRectangle(new SolidBrush(Color.FromArgb(mascara_opacidade, cores_opacidade)), coordenadas);
        }

        public void escreve_icone(Icon icone, Graphics gr, Rectangle r)
        {
            if (icone == null)
                return;

            // The icon is 48×48 at x 3 and starts 22 pixels above r.Y, so only r's Y position is
            // used.
            gr.DrawIcon(icone, new Rectangle(3, r.Y - 22, 48, 48));
        }

        StringFormat formato_texto = new StringFormat();

        public void shadow_text(Graphics Canvas, string texto, Rectangle r, Font f, Color cor_txt, Color cor_fundo_txt)
        {
            int shadow = 2;
            if (fotografia == null)
                shadow = 1;

            System.Drawing.SolidBrush color_shadow = new SolidBrush(cor_fundo_txt);
            System.Drawing.SolidBrush color_text = new SolidBrush(cor_txt);

            // Moves X to the rectangle's horizontal centre; with formato_texto set to Near the text starts
            // there rather than being centred.
            r.X = (r.Width / 2) + r.X;

            // Each pass i draws six copies offset by i pixels: up-left, up, left, down-right, down
            // and right; the other two diagonals are not drawn. With shadow 2 that makes 12 shadow
            // draws, and then the text itself in cor_txt on top.
            for (int i = 1; i <= shadow; i++)
            {
                Canvas.DrawString(texto, f, color_shadow, r.X - i, r.Y - i, formato_texto);
                Canvas.DrawString(texto, f, color_shadow, r.X, r.Y - i, formato_texto);
                Canvas.DrawString(texto, f, color_shadow, r.X - i, r.Y, formato_texto);
                Canvas.DrawString(texto, f, color_shadow, r.X + i, r.Y + i, formato_texto);
                Canvas.DrawString(texto, f, color_shadow, r.X, r.Y + i, formato_texto);
                Canvas.DrawString(texto, f, color_shadow, r.X + i, r.Y, formato_texto);
            }

            Canvas.DrawString(texto, f, color_text, r.X, r.Y, formato_texto);
            color_text.Dispose();
            color_shadow.Dispose();
        }

        /// <summary>
        /// Draws the grey frame layers and a 30-pixel band in corfundo, filled with
        /// FillRoundRectangleTopo and starting 30 pixels below the top. Then it draws two labels.
        /// The first sits at a 5-pixel inset from the top-left. The second sits 35 pixels down,
        /// with its X set to coordenadas.Width minus its measured width plus one, so it ends at
        /// that edge.
        /// </summary>
        internal void PintaQuadradoDetalhes(Rectangle coordenadas, Graphics gr, Font f, Color corfundo, Business.Users.User ut, bool acompanhados)
        {
            Pen pn3 = new Pen(Color.FromArgb(0, 0, 0), 1);
            Pen pn4 = new Pen(Color.FromArgb(130, 130, 130), 1);
            Pen pn5 = new Pen(Color.FromArgb(180, 180, 180), 1);
            Pen pn6 = new Pen(Color.FromArgb(230, 230, 230), 1);
            Pen pn2 = new Pen(Color.Gray, 1);
            System.Drawing.Extended.ExtendedGraphics extended = new System.Drawing.Extended.ExtendedGraphics(gr);

            extended.DrawRoundRectangle(pn4, coordenadas.X + 2, coordenadas.Y + 2, coordenadas.Width - 2, coordenadas.Height - 3, 7);
            extended.DrawRoundRectangle(pn5, coordenadas.X + 2, coordenadas.Y + 2, coordenadas.Width - 1, coordenadas.Height - 3, 7);
            extended.DrawRoundRectangle(pn5, coordenadas.X + 2, coordenadas.Y + 2, coordenadas.Width, coordenadas.Height - 3, 7);
            extended.DrawRoundRectangle(pn2, coordenadas.X + 2, coordenadas.Y + 2, coordenadas.Width - 3, coordenadas.Height - 3, 7);
            extended.FillRoundRectangleTopo(new SolidBrush(corfundo), coordenadas.X + 2, coordenadas.Y + 30, coordenadas.Width - 4, 30, 7);

            string Status_disponivel = "";
            string Off = "";

            int largura_ofclass = (int)gr.MeasureString(Off, f).Width + 1;

            gr.DrawString(Status_disponivel, f, new SolidBrush(Color.Black), new RectangleF(coordenadas.X + 5, coordenadas.Y + 5, coordenadas.Width - 2, coordenadas.Height - 35));
            gr.DrawString(Off, f, new SolidBrush(Color.Black), new RectangleF(coordenadas.Width - largura_ofclass, (coordenadas.Y + 35), coordenadas.Width - 2, coordenadas.Height - 35));

            pn3.Dispose();
            pn4.Dispose();
            pn5.Dispose();
            pn6.Dispose();
            pn2.Dispose();
        }

        /// <summary>
        /// Passes straight through to DrawString with the caller's font, brush and bounds.
        /// </summary>
        public void EscreveVisitante(Graphics graphics, string texto, System.Drawing.Font f, SolidBrush solidBrush, RectangleF rectangleF)
        {
            graphics.DrawString(texto, f, solidBrush, rectangleF);
        }
    }
}
