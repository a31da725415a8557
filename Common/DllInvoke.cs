using System.Configuration;

namespace Common
{
    public class DllInvoke
    {
        /// <summary>
        /// The service's RSA public key (base64 X.509). Its real home is a native library that
        /// this program does not ship, so it is read from the rsaPublicKey setting in App.config.
        /// </summary>
        public static string getRasKey()
        {
            return ConfigurationManager.AppSettings["rsaPublicKey"];
        }
    }
}
