/*
 * Loads an X509Certificate2 with a password, either from a file resolved against
 * AssemblyHelper.AssemblyDirectory or from raw bytes. Any failure is rethrown as a plain Exception
 * holding only the original message.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using MelvaRo;

namespace DesktopClient.LegacyPlugin
{
    public class Certificate
    {
        public static X509Certificate2 GetCertificate(string certFile, string certPwd)
        {
            X509Certificate2 cert = null;

            try
            {
                // If certFile is an absolute path, Path.Combine returns it unchanged and the
                // assembly directory is ignored.
                var path = Path.Combine(AssemblyHelper.AssemblyDirectory, certFile);

                if (!File.Exists(path))
                {
                    // The catch below wraps this as well, so callers see "Can not get certificate:
                    // Certificate file does not exists, <path>".
                    throw new Exception("Certificate file does not exists, " + path);
                }

                cert = new X509Certificate2(path, certPwd);
            }
            catch (Exception e)
            {
                throw new Exception("Can not get certificate: " + e.Message);
            }

            return cert;
        }

        public static X509Certificate2 GetCertificate(byte[] rawData, string certPwd)
        {
            X509Certificate2 cert = null;

            try
            {
                cert = new X509Certificate2(rawData, certPwd);
            }
            catch (Exception e)
            {
                throw new Exception("Can not get certificate: " + e.Message);
            }

            return cert;
        }
    }
}
