/*
 * Makes a random 16-character key and uses it for symmetric encryption of text; the output of
 * GetRandomAESKey is the key that AesEncrypt and AesDecrypt take, and both build their cipher
 * through Create.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    /// <summary>
    /// AES in ECB mode with PKCS7 padding; the key is the UTF-8 bytes of a 16-character text and
    /// the ciphertext travels as base64.
    /// </summary>
    public class AESData
    {
        private const string keyChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public static string GetRandomAESKey()
        {
            byte[] random = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(random);
            }
            StringBuilder key = new StringBuilder();
            foreach (byte b in random)
            {
                // Each random byte picks one of the 62 characters by remainder. For example, byte
                // 200 gives 200 % 62 = 14, the letter O, so 16 bytes give 16 ASCII characters.
                key.Append(keyChars[b % keyChars.Length]);
            }
            return key.ToString();
        }

        public static string AesEncrypt(string text, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (Aes aes = Create(key))
            {
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string AesDecrypt(string text, string key)
        {
            // Text that is not valid base64 throws FormatException here, before any decryption
            // starts.
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Create(key))
            {
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes Create(string key)
        {
            Aes aes = Aes.Create();
            // The UTF-8 byte count must be a valid AES key size (16, 24 or 32). A key from
            // GetRandomAESKey is 16 ASCII characters, so it gives 16 bytes; a key of any other
            // size makes this setter throw.
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
