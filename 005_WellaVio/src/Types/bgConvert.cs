/*
 * Converts between hexadecimal text and numbers.
 */
using System.Globalization;

namespace WellaVio.Types
{
    public class bgConvert
    {
        /// <summary>
        /// Returns 0 for text that is not valid hex, so "0" and bad input give the same result. For
        /// example, "1A" gives 26.
        /// </summary>
        public static long HexToLong(string numero)
        {
            long _result = 0;
            if (long.TryParse(numero, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out _result))
            {
                return _result;
            }
            return 0;
        }
        /// <summary>
        /// Example: 255 with length 4 gives "00FF". Longer results are padded by nothing and not
        /// cut.
        /// </summary>
        public static string LongToHex(int porta, int length)
        {
            return porta.ToString("X").PadLeft(length, '0');
        }
    }
}
