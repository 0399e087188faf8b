using System;
using System.IO;
using System.Resources;
using System.Text;
using Obtavik.DesktopConnector.Common.Util;
using Xunit;

namespace DesktopConnector.Tests
{
    public class SignatureTests
    {
        private static string GetKey(Type typeInAssembly, string resourceName, string keyName)
        {
            return new ResourceManager(resourceName, typeInAssembly.Assembly).GetString(keyName);
        }

        /// <summary>
        /// The private half of MelvaRo's key, which signs on the page's side
        /// </summary>
        internal static string LegacyHostPrivateKey
        {
            get { return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostProcessPrivateKey.xml")); }
        }

        [Fact]
        public void ANonceSignedWithTheShippedPrivateKeyVerifiesWithTheDefaultKey()
        {
            var privateKey = GetKey(typeof(DigitalSignatureHelper), "Obtavik.DesktopConnector.Common.Resources", "OBTAVIKDesktopConnectorPrivateKey");
            var nonce = Encoding.UTF8.GetBytes(Guid.NewGuid().ToString());

            var signature = DigitalSignatureHelper.HashAndSignBytes(nonce, privateKey);

            Assert.True(DigitalSignatureHelper.VerifySignedHash(nonce, signature, null));
            nonce[3] ^= 1;
            Assert.False(DigitalSignatureHelper.VerifySignedHash(nonce, signature, null));
        }

        [Fact]
        public void AChallengeSignedWithTheLegacyHostPrivateKeyVerifies()
        {
            Assert.Null(GetKey(typeof(MelvaRo.DigitalSignature), "MelvaRo.Resources", "OBTAVIKHostProcessPrivateKey"));
            var privateKey = LegacyHostPrivateKey;
            var challenge = Encoding.UTF8.GetBytes(MelvaRo.DigitalSignature.DataToSign);

            var signature = MelvaRo.DigitalSignatureHelper.HashAndSignBytes(challenge, privateKey);

            Assert.True(MelvaRo.DigitalSignature.VerifySignedHash(challenge, signature));
            signature[0] ^= 1;
            Assert.False(MelvaRo.DigitalSignature.VerifySignedHash(challenge, signature));
        }
    }
}
