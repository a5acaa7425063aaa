using System.Globalization;
using System.Text;

namespace WellaVio.Strings
{
    /// <summary>
    /// Text search that ignores case and accents ("Ação" finds "acao").
    /// </summary>
    public static class bgString
    {
        /// <summary>
        /// True when value contains criteria; a null value never matches.
        /// </summary>
        public static bool InStr(string criteria, string value)
        {
            if (value == null || criteria == null) return false;
            return Plain(value).Contains(Plain(criteria));
        }

        /// <summary>
        /// '%' stands for any run of characters: the parts between them must appear in value in
        /// that order ("jo%silva" finds "João da Silva").
        /// </summary>
        public static bool InStrWildCard(string criteria, string value)
        {
            if (value == null || criteria == null) return false;
            string v = Plain(value);
            int pos = 0;
            foreach (string part in Plain(criteria).Split('%'))
            {
                if (part.Length == 0) continue;
                int i = v.IndexOf(part, pos, System.StringComparison.Ordinal);
                if (i < 0) return false;
                pos = i + part.Length;
            }
            return true;
        }

        static string Plain(string s)
        {
            var sb = new StringBuilder(s.Length);
            foreach (char c in s.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(char.ToLowerInvariant(c));
            return sb.ToString();
        }
    }
}
