/*
 * A PictureBox that shows the image stored in Gif and, when that image has several frames,
 * repaints itself as they change. Run makes it visible and starts the animation, and Stop ends it
 * and hides the control, so the two are meant to be called as a pair.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WellaVio.Forms.NewForms
{
    public class GifBox : PictureBox
    {
        private Timer timer1;

        public Image Gif { get { return _Gif; } set { _Gif = value; } }

        Image _Gif = null;

        private IContainer components = null;

        public GifBox()
        {
            InitializeComponent();
            this.BackColor = Color.Transparent;
        }

        public GifBox(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        public void Run()
        {
            try
            {
                this.Visible = true;
                Image = _Gif;
                // Images that cannot be animated are still shown, but no frame handler is
                // registered.
                if(!ImageAnimator.CanAnimate(_Gif))
                    return;

                // Each frame change raises Repaint, whose Invalidate makes the control redraw.
                ImageAnimator.Animate(_Gif, new EventHandler(Repaint));
            }
            catch (Exception)
            {
            }
        }

        public void Stop()
        {
            try
            {
                MethodInvoker invoker = new MethodInvoker(() => this.Visible = false);

                // Delegates on the same method and instance compare equal, so this removes the
                // handler Run added.
                if(ImageAnimator.CanAnimate(_Gif))
                    ImageAnimator.StopAnimate(_Gif, new EventHandler(Repaint));
                
                // Visible may only change on the UI thread.
                if(this.InvokeRequired)
                    this.Invoke(invoker);
                else
                    this.Visible = false;
            }
            catch (Exception)
            {

            }
        }

        private void Repaint(Object sender, EventArgs e)
        {
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns timer1, so this disposes it.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            timer1 = new Timer(components);
            timer1.Interval = 1000;
        }
    }
}
