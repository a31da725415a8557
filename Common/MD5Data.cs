/*
 * Hashes UTF-8 text with MD5 into hex; equal text always yields the same 32 characters.
 */
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    public class MD5Data
    {
        /// <summary>
        /// MD5 of the UTF-8 text, as lowercase hex.
        /// </summary>
        public static string MD5sEncrypt(string text)
        {
            StringBuilder hex = new StringBuilder();
            using (MD5 md5 = MD5.Create())
            {
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    // x2 keeps two digits per byte, so 10 becomes "0a".
                    hex.Append(b.ToString("x2"));
                }
            }
            return hex.ToString();
        }
    }
}
