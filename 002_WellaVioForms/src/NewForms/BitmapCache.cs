/*
 * Caches bitmaps made from icons, keyed by icon handle and target size, so repeated requests for
 * the same icon and size get back one shared Bitmap instance. All access goes through a single
 * lock. A failure while building or storing an entry empties the cache and retries once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WellaVio.Forms.NewForms
{
    public class BitmapCache
    {
        static Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();
        static object Key = new object();
        public static long hitCount = 0;
        static int Count = 0;
        static int NewCount = 0;
        static int OldCount = 0;
        public static Bitmap GetBitmap(Icon i, int size = 0)
        {
            return GetBitmap(i, size, false);
        }
        static Bitmap GetBitmap(Icon i, int size, bool fillCache)
        {
            lock (Key)
            {
                // Counts every request, including requests for a null icon.
                hitCount++;
                if (i == null) return null;

                try
                {
                    Bitmap bm;
                    // The key combines the handle and the size, with size 0 standing for the
                    // icon's own height. Handle 12345, size 0 and height 16 give "12345|16", the
                    // same key as asking for size 16.
                    if (!images.TryGetValue(i.Handle.ToInt64().ToString() + "|" + (size == 0 ? i.Height : size).ToString(), out bm))
                    {
                        if (i.Size.Height == size || size == 0)
                        {
                            bm = i.ToBitmap();
                        }
                        else
                        {
                            // A size other than the icon's height is scaled into a square
                            // size-by-size bitmap, and the intermediate bitmap is disposed.
                            var t = i.ToBitmap();
                            bm = new Bitmap(t, size, size);
                            t.Dispose();
                        }

                        images.Add(i.Handle.ToInt64().ToString() + "|" + (size == 0 ? i.Height : size).ToString(), bm);
                    }
                    return bm;
                }
                catch (Exception)
                {
                    // On any failure the cache is emptied, leaving the bitmaps handed out to their
                    // controls, then the call is retried once; a second failure is rethrown.
                    images.Clear();
                    GC.Collect();
                    // The retry re-enters the lock on the same thread, which Monitor allows.
                    // fillCache marks the retry so that a second failure is rethrown instead of
                    // retried.
                    if (!fillCache) return GetBitmap(i, size, true);
                    else throw;
                }
            }
        }
        static void Clear()
        {
            using (var enumerator = images.GetEnumerator())
                while (enumerator.MoveNext())
                    enumerator.Current.Value.Dispose();
            images.Clear();
            GC.Collect();
        }

    }
}
