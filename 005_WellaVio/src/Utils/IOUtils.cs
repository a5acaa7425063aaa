/*
 * Copies streams and reports progress through the static ProgressDelegate. It also builds paths
 * under the application's base directory.
 */
using System;
using System.IO;

namespace WellaVio.Utils
{
    public static class IOUtils
    {   
        public static Sub<int> ProgressDelegate;

        /// <summary>
        /// Copies in 64 KB chunks until Read returns 0. Progress is reported only for a seekable
        /// source, which has a Length. A final 100 is always reported.
        /// </summary>
        public static void CopyStreams(Stream source, Stream dest)
        {
            byte[] buffer = new byte[0x10000];
            long curr = 0;
            int read = source.Read(buffer, 0, buffer.Length);
            while (read != 0)
            {
                dest.Write(buffer, 0, read);
                read = source.Read(buffer, 0, buffer.Length);
                // curr adds the read that follows each write, so it trails the written bytes by
                // one chunk. If every Read fills the buffer, a seekable 131072-byte source reports
                // 50, 50, then 100.
                curr += read;

                if (source.CanSeek) RaiseCopyProgress(source.Length, curr);
            }

            RaiseCopyProgress(100, 100);
        }

        public static void RaiseCopyProgress(long max, long current)
        {
            if (ProgressDelegate == null)
                return;
            // Percentage caps at 100, so a zero max with a non-negative current reports 100
            // instead of dividing by zero.
            ProgressDelegate(MathUtils.Percentage(current, max));
        }

        public static String GetAppDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
        public static string GetAppDirectory(String name)
        {
            return Path.Combine(GetAppDirectory(), name);
        }
    }

    public class NaturalComparerException : Exception
    {
        public NaturalComparerException(String msg) : base(msg)
        {
        }
    }
}
