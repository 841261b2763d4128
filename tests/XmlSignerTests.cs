/*
 * Checks XmlSigner both ways: a signature it writes with a new self-signed key loaded from a PFX
 * verifies with SignedXml and VerifyXml, and a stored ds-prefixed signature verifies against a PEM
 * certificate, fails once its text changes, and is missing from an unsigned document, which makes
 * VerifyXml throw.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Solterix.Common;
using Xunit;

namespace Tests
{
    public class XmlSignerTests
    {
        private static string TempPfx(X509Certificate2 cert)
        {
            var filename = Path.GetTempFileName();
            File.WriteAllBytes(filename, cert.Export(X509ContentType.Pfx, "secret"));
            return filename;
        }

        [Fact]
        public void SignXmlWritesASignatureThatChecksOut()
        {
            var request = new CertificateRequest("CN=Signer", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            var filename = CommonTests.TempFile("<License><Name>Acme</Name></License>");

            var signer = new XmlSigner(TempPfx(cert), "secret");
            signer.Load(filename);
            signer.SignXml();
            signer.Save(filename);

            // Whitespace is kept so the document is read exactly as saved; changed whitespace
            // would alter the canonical form and the digest.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(filename);
            var signedXml = new SignedXml(doc);
            signedXml.LoadXml((XmlElement)doc.GetElementsByTagName("Signature")[0]);
            // Passing true checks only the signature, without building a chain for the self-signed
            // certificate.
            Assert.True(signedXml.CheckSignature(cert, true));

            signer.Load(filename);
            Assert.True(signer.VerifyXml());

            // A certificate loaded from its raw data has no private key, and the signer is
            // expected to reject it.
            var publicOnly = X509CertificateLoader.LoadCertificate(cert.RawData);
            Assert.Throws<ArgumentException>(() => new XmlSigner(TempPfx(publicOnly), "secret"));
        }

        [Fact]
        public void VerifyXmlChecksADsPrefixedSignature()
        {
            var data = Path.Combine(AppContext.BaseDirectory, "data");
            var signer = new XmlSigner(Path.Combine(data, "cert.pem"));
            signer.Load(Path.Combine(data, "signed.xml"));
            Assert.True(signer.VerifyXml());

            // Changing signed text must make the stored signature fail.
            var forged = File.ReadAllText(Path.Combine(data, "signed.xml")).Replace(">Test<", ">Forged<");
            signer.Load(new MemoryStream(Encoding.UTF8.GetBytes(forged)));
            Assert.False(signer.VerifyXml());

            signer.Load(new MemoryStream(Encoding.UTF8.GetBytes("<License><Name>Test</Name></License>")));
            Assert.Throws<CryptographicException>(() => signer.VerifyXml());
        }
    }
}
