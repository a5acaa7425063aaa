namespace WellaVio.Net.Frames
{
    /// <summary>
    /// Reads and writes the '|' fields of the frames that build their text by hand, with
    /// BaseFrame's #n# escapes.
    /// </summary>
    public static class Frm
    {
        /// <summary>
        /// Removes the first field (up to the delimiter) from s and returns it as it is.
        /// </summary>
        public static string Extract(ref string s) => Extract(ref s, '|');

        private static string Extract(ref string s, char delim)
        {
            int p = s.IndexOf(delim);
            string r = (p < 0) ? s : s.Substring(0, p);
            s = (p < 0) ? "" : s.Substring(p + 1);
            return r;
        }

        public static string ToStr(ref string s) => BaseFrame.ToStr(Extract(ref s));

        /// <summary>
        /// Removes the text up to delim and returns it as it is (a nested frame).
        /// </summary>
        public static string ToStr(ref string s, char delim) => Extract(ref s, delim);

        public static int ToInt(ref string s) => BaseFrame.ToInt(Extract(ref s));

        public static string FromStr(string s) => BaseFrame.FromStr(s);

        public static string FromInt(int value) => BaseFrame.FromInt(value);
    }
}
