/*
 * Signs and verifies byte arrays with RSA over a SHA-1 hash, taking keys as RSA XML key strings;
 * verification falls back to a public key from the resources when no key is passed.
 */
using System.Security.Cryptography;

namespace Obtavik.DesktopConnector.Common.Util
{
    public class DigitalSignatureHelper
    {
        /// <summary>
        /// Signs a byte array with a private key
        /// </summary>
        /// <param name="dataToSign"></param>
        /// <param name="key">Private Key</param>
        public static byte[] HashAndSignBytes(byte[] dataToSign, string key)
        {
            RSACryptoServiceProvider rsaObj = new RSACryptoServiceProvider();
            // The XML string must hold the private parameters, or SignData will throw.
            rsaObj.FromXmlString(key);

            SHA1CryptoServiceProvider signObj = new SHA1CryptoServiceProvider();
            return rsaObj.SignData(dataToSign, signObj);
        }

        /// <summary>
        /// Verifies the signature of a string
        /// </summary>
        public static bool VerifySignedHash(byte[] dataToVerify, byte[] signedData, string key = null)
        {
            if (key == null)
            {
                // Only null selects the resource key; any other string, empty included, is parsed
                // as given.
                key = Resources.OBTAVIKDesktopConnectorPublicKey;
            }

            RSACryptoServiceProvider rsaObj = new RSACryptoServiceProvider();
            rsaObj.FromXmlString(key);
            SHA1CryptoServiceProvider signObj = new SHA1CryptoServiceProvider();

            // Returns false for a mismatched signature; the data must match the bytes that were
            // hashed with SHA-1 when signing.
            return rsaObj.VerifyData(dataToVerify, signObj, signedData);
        }
    }
}
