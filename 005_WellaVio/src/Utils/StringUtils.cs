/*
 * Gathers string helpers: substring slices, hex-to-byte parsing, reversible text encryption,
 * character removal, word picking, capitalisation and lenient parsing into value types. Encrypt
 * and Decrypt form a pair. Both build Rijndael in CBC mode from the hex key and IV fields. Encrypt
 * pads with zeros and returns Base64, while Decrypt reads without removing padding and strips
 * trailing NUL characters, so text that itself ends in NUL loses those characters on the round
 * trip.
 */
using System;
using System.Text;
using System.Globalization;

namespace WellaVio.Utils
{
    public static class StringUtils
    {
        static string keyString = "REPLACE_WITH_HEX_ENCRYPTION_KEY";
        static string IV = "REPLACE_WITH_HEX_ENCRYPTION_IV";

        /// <summary>
        /// Returns the text from startIndex to the end, so "abcdef" with 2 gives "cdef". An index
        /// out of range makes Substring throw.
        /// </summary>
        public static string Right(string input, int startIndex)
        {
            if (input == null) throw new ArgumentNullException("input");
            return input.Substring(startIndex, input.Length - startIndex);
        }

        /// <summary>
        /// Both indexes are excluded: "a(bc)d" with 1 and 4 gives "bc". Adjacent indexes give an
        /// empty string, and an endIndex not greater than startIndex makes Substring throw.
        /// </summary>
        public static string BetweenIndexes(string input, int startIndex, int endIndex)
        {
            if (input == null) throw new ArgumentNullException("input");
            return input.Substring(startIndex + 1, endIndex - startIndex - 1);
        }
        /// <summary>
        /// A len longer than the text is clamped, so "abc" with 5 gives "abc". Null, empty or zero
        /// length gives an empty string.
        /// </summary>
        public static string SafeLeft(string str, int len)
        {
            if (string.IsNullOrEmpty(str) || len == 0)
                return "";
            len = Math.Min(str.Length, len);
            return str.Substring(0, len);
        }
        /// <summary>
        /// Reads two hex digits per byte, so "0AFF" becomes 10 and 255. An odd number of digits is
        /// rejected up front, and a pair that is not hex makes byte.Parse throw FormatException.
        /// </summary>
        public static byte[] HexStringToByteArray(string hexString)
        {
            if (hexString.Length % 2 != 0) throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The binary key cannot have an odd number of digits: {0}", hexString));
            byte[] HexAsBytes = new byte[hexString.Length / 2];
            for (int index = 0; index < HexAsBytes.Length; index++)
            {
                string byteValue = hexString.Substring(index * 2, 2);
                HexAsBytes[index] = byte.Parse(byteValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return HexAsBytes;
        }
        /// <summary>
        /// Zero padding fills the last 16-byte block with zero bytes. For example, "hello" is 5
        /// UTF-8 bytes, which become 16 encrypted bytes and 24 Base64 characters.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] key = HexStringToByteArray(keyString);
            System.Security.Cryptography.RijndaelManaged pass = new System.Security.Cryptography.RijndaelManaged();
            pass.Mode = System.Security.Cryptography.CipherMode.CBC;
            pass.Padding = System.Security.Cryptography.PaddingMode.Zeros;

            System.Security.Cryptography.ICryptoTransform crypto = pass.CreateEncryptor(key, HexStringToByteArray(IV));

            byte[] encryptedBytes = null;
            using (System.IO.MemoryStream my_stream = new System.IO.MemoryStream())
            {
                using (System.Security.Cryptography.CryptoStream crypto_stream = new System.Security.Cryptography.CryptoStream(my_stream, crypto, System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    crypto_stream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    crypto_stream.FlushFinalBlock();
                    // The bytes are read after FlushFinalBlock, which writes the last padded
                    // block. Read any earlier, the output would lack that block.
                    encryptedBytes = my_stream.ToArray();
                    crypto_stream.Close();
                }
                my_stream.Close();
            }
            //Return encrypted string.
            return Convert.ToBase64String(encryptedBytes);
        }
        public static string Decrypt(string encryptedText)
        {
            byte[] encryptedBytes = Convert.FromBase64String(encryptedText);
            byte[] key = HexStringToByteArray(keyString);
            System.Security.Cryptography.RijndaelManaged pass = new System.Security.Cryptography.RijndaelManaged();
            pass.Mode = System.Security.Cryptography.CipherMode.CBC;
            // Padding is None because zero padding carries no length marker. The zero bytes are
            // decrypted as they are and then trimmed as NUL characters on the return line.
            pass.Padding = System.Security.Cryptography.PaddingMode.None;

            System.Security.Cryptography.ICryptoTransform crypto = pass.CreateDecryptor(key, HexStringToByteArray(IV));

            System.IO.MemoryStream my_stream = new System.IO.MemoryStream(encryptedBytes);
            System.Security.Cryptography.CryptoStream crypto_stream = new System.Security.Cryptography.CryptoStream(my_stream, crypto, System.Security.Cryptography.CryptoStreamMode.Read);

            // The buffer is sized to the ciphertext, which is never shorter than the plaintext,
            // and only the ctr bytes actually read are decoded.
            byte[] plainTextBytes = new byte[encryptedBytes.Length];
            int ctr = crypto_stream.Read(plainTextBytes, 0, plainTextBytes.Length);
            my_stream.Close();
            crypto_stream.Close();

            return Encoding.UTF8.GetString(plainTextBytes, 0, ctr).TrimEnd("\0".ToCharArray());

            

        }

        /// <summary>
        /// Removes every occurrence of each listed character, making one full pass over the string
        /// per character.
        /// </summary>
        public static string RemoveCaracters(string original, char[] caractersToExclude)
        {
            foreach (char caracterinho in caractersToExclude)
                original = original.Replace(new String(caracterinho, 1), "");

            return original;
        }

        /// <summary>
        /// Splits on single spaces, so "red green blue" gives "red blue" and one word comes back
        /// unchanged. A trailing space makes the last word empty, so "a b " gives "a ". Null input
        /// returns null.
        /// </summary>
        public static string GetFirstAndLastWord(string text)
        {
            if (text != null)
            {
                string[] arr = text.Split(' ');
                if (arr.Length != 0)
                    return arr.Length == 1 ? arr[0] : arr[0] + " " + arr[arr.Length - 1];
            }
            return null;
        }

        /// <summary>
        /// Uppercases only the first character and leaves the rest alone. Null input fails when
        /// Length is read.
        /// </summary>
        public static string Capitalize(string str)
        {
            if (str.Length == 0) return str;
            char[] letras = str.ToCharArray();
            letras[0] = char.ToUpper(letras[0]);
            return new string(letras);
        }
        /// <summary>
        /// Handles only Char, Byte, Int16, Int32 and Int64, and a failed parse gives zero. Any
        /// other struct type returns default(T) without reading str.
        /// </summary>
        public static T Parse<T>(string str) where T : struct, IConvertible
        {
            object retorno = default(T);

            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Char: { Char val = '\0'; Char.TryParse(str, out val); retorno = val; break; }
                case TypeCode.Byte: { Byte val = 0; Byte.TryParse(str, out val); retorno = val; break; }
                case TypeCode.Int16: { Int16 val = 0; Int16.TryParse(str, out val); retorno = val; break; }
                case TypeCode.Int32: { Int32 val = 0; Int32.TryParse(str, out val); retorno = val; break; }
                case TypeCode.Int64: { Int64 val = 0; Int64.TryParse(str, out val); retorno = val; break; }
            }
            return (T)retorno;
        }

        /// <summary>
        /// Null or empty text gives default(T). For bool, "true" and "false" parse normally and
        /// integers map to true only when they equal 1, so "2" gives false. Other types go through
        /// Convert.ChangeType under the current culture, which throws on bad input.
        /// </summary>
        public static T Parse2<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
                return default(T);

            if (typeof(T) == typeof(bool))
            {
                bool boolValue;
                if (bool.TryParse(value, out boolValue)) { return (T)(object)boolValue; }
                int intValue;
                if (int.TryParse(value, out intValue)) { return (T)(object)(intValue == 1); }
                throw new ArgumentException("O valor não pode ser convertido para tipo bool.");
            }
            else
                return (T)Convert.ChangeType(value, typeof(T));
        }
        /// <summary>
        /// English weekday names in DayOfWeek order, so index 0 is Sunday. Each call builds a new
        /// array.
        /// </summary>
        public static string[] DiasDaSemana() { return new string[]{"Sunday","Monday","Tuesday","Wednesday","Thursday","Friday","Saturday"};}


    }
}
