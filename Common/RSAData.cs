using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;
using System;
using System.Text;

namespace Common
{
    public class RSAData
    {
        /// <summary>
        /// Encrypts text (RSA, PKCS#1 v1.5 padding) with a public key given as Java hands it out:
        /// the base64 of its X.509 SubjectPublicKeyInfo. The result is base64.
        /// </summary>
        public static string RSAEncrypt_JavaKey(string publicKey, string text)
        {
            AsymmetricKeyParameter key = PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
            Pkcs1Encoding engine = new Pkcs1Encoding(new RsaEngine());
            engine.Init(true, key);
            byte[] data = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(engine.ProcessBlock(data, 0, data.Length));
        }
    }
}
