/*
 * Encrypts and decrypts strings with CBC-mode Rijndael, rebuilding the key and IV from the pass
 * phrase and salt on every call, so the same inputs always give the same key material. Plain text
 * is UTF-8 and cipher text is base64; CheckEncript tests a value by trying to decrypt it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace WellaVio.Business
{
    /// <summary>
    /// AES with a key and IV derived from a pass phrase and salt (PasswordDeriveBytes); the
    /// cipher text travels as base64.
    /// </summary>
    public static class SecurityRGPD
    {
        /// <summary>True when data is a value this class encrypted with that pass phrase and salt.</summary>
        public static bool CheckEncript(string data, string pass, string salt)
        {
            try
            {
                // Only values made with SHA1, 2 iterations and a 256-bit key pass; any exception,
                // such as bad base64 or a padding error, gives false.
                DecryptData(data, pass, salt, "SHA1", 2, 256);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string EncryptData(string data, string pass, string salt, string hash, int iterations, int keySize)
        {
            using (SymmetricAlgorithm aes = Create(pass, salt, hash, iterations, keySize))
            using (ICryptoTransform t = aes.CreateEncryptor())
            {
                // A null input is encrypted as an empty string.
                byte[] plain = Encoding.UTF8.GetBytes(data ?? "");
                return Convert.ToBase64String(t.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string DecryptData(string data, string pass, string salt, string hash, int iterations, int keySize)
        {
            using (SymmetricAlgorithm aes = Create(pass, salt, hash, iterations, keySize))
            using (ICryptoTransform t = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(data);
                return Encoding.UTF8.GetString(t.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static SymmetricAlgorithm Create(string pass, string salt, string hash, int iterations, int keySize)
        {
            PasswordDeriveBytes key = new PasswordDeriveBytes(pass, Encoding.ASCII.GetBytes(salt), hash, iterations);
            Rijndael aes = Rijndael.Create();
            aes.Mode = CipherMode.CBC;
            // Key and IV come from one derived byte stream, so their order matters: with keySize
            // 256 the key takes the first 32 bytes and the IV the next 16.
            aes.Key = key.GetBytes(keySize / 8);
            aes.IV = key.GetBytes(16);
            return aes;
        }
    }
}
