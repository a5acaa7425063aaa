using System.Collections.Generic;
using System.Drawing;

namespace WellaVio.Resources
{
    /// <summary>
    /// Bitmaps of the photo cards and the splash by name. No image of the program exists, so
    /// each name gets a blank placeholder (never null: the cards draw it unchecked).
    /// </summary>
    public class Resources1
    {
        private static readonly Dictionary<string, Bitmap> _bitmaps = new Dictionary<string, Bitmap>();

        public static Bitmap GetBitmap(string name)
        {
            lock (_bitmaps)
            {
                Bitmap bmp;
                if (!_bitmaps.TryGetValue(name, out bmp))
                {
                    bmp = new Bitmap(24, 24);
                    using (Graphics g = Graphics.FromImage(bmp))
                        g.Clear(Color.LightGray);
                    _bitmaps.Add(name, bmp);
                }
                return bmp;
            }
        }
    }

    /// <summary>
    /// The splash images (frmSplash), from the same placeholders.
    /// </summary>
    public class Resources : Resources1
    {
    }
}
