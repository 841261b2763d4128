/*
 * Signs and verifies whole XML documents with an enveloped XML-DSig signature made with one X509
 * certificate. A constructor loads the certificate, Load reads the document into xmlDoc, SignXml
 * or VerifyXml works on that document, and Save writes it out. Load has to come before the other
 * calls, and signing needs the certificate's private key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;

namespace Solterix.Common
{
    public class XmlSigner
    {
        private XmlDocument xmlDoc;
        private X509Certificate2 cert;


        public XmlSigner(string certificate)
        {
            Init(certificate, null);
        }

        public XmlSigner(string certificate, string password)
        {
            Init(certificate, password);
        }

        /// <summary>
        /// With a password, the file is imported and the first certificate that has a private key
        /// is used. Without one, a single certificate is read, which may have no private key; that
        /// is enough for VerifyXml but not for SignXml.
        /// </summary>
        private void Init(string certificate, string password)
        {
            var certColl = new X509Certificate2Collection();
            if(password != null)
            {
                // PersistKeySet keeps the imported private key in the key store rather than
                // discarding it when the certificate is released.
                certColl.Import(certificate, password, X509KeyStorageFlags.PersistKeySet);
                foreach (var curr in certColl)
                {
                    if (curr.PrivateKey != null)
                    {
                        cert = curr;
                        break;
                    }
                }

                if (cert == null)
                {
                    throw new ArgumentException("No certificate with private key found.");
                }
            }
            else
            {
                cert = new X509Certificate2(certificate);
            }
        }


        private XmlDocument CreateDocument()
        {
            xmlDoc = new XmlDocument();
            // Whitespace is part of the signed content, so dropping it on load would change the
            // digest and make verification fail.
            xmlDoc.PreserveWhitespace = true;
            return xmlDoc;
        }

        public void Load(Stream stream)
        {
            xmlDoc = CreateDocument();
            xmlDoc.Load(stream);
        }

        public void Load(string filename)
        {
            xmlDoc = CreateDocument();
            xmlDoc.Load(filename);
        }

        public void Save(Stream stream)
        {
            xmlDoc.Save(stream);
        }

        public void Save(string filename)
        {
            xmlDoc.Save(filename);
        }

        /// <summary>
        /// Calling this twice adds a second Signature element, and after that VerifyXml throws.
        /// </summary>
        public void SignXml()
        {
            if (xmlDoc == null)
            {
                throw new InvalidOperationException("You must load a document first.");
            }

            if (cert == null)
            {
                throw new InvalidOperationException("You must load a certificate first.");
            }

            SignedXml signedXml = new SignedXml(xmlDoc);

            // Add the key to the SignedXml document.
            signedXml.SigningKey = cert.PrivateKey;

            // Get a reference to be signed.
            Reference reference = new Reference();
            // An empty URI refers to the whole document.
            reference.Uri = "";

            // Add an enveloped transformation to the reference.
            XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
            // The enveloped transform leaves the Signature element out of the digest, so the
            // signature can sit inside the document it signs; it is appended as the last child of
            // the root.
            reference.AddTransform(env);

            // Add the reference to the SignedXml object.
            signedXml.AddReference(reference);

            // Compute the signature.
            signedXml.ComputeSignature();

            // Get the XML representation of the signature and save
            // it to an XmlElement object.
            var xmlDigitalSignature = signedXml.GetXml();

            // Append the element to the XML document.
            xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));
        }


        public bool VerifyXml()
        {
            if (xmlDoc == null)
            {
                throw new InvalidOperationException("You must load a document first.");
            }

            if (cert == null)
            {
                throw new InvalidOperationException("You must load a certificate first.");
            }

            SignedXml signedXml = new SignedXml(xmlDoc);

            // Find the "Signature" node and select it in the signedXml object
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            // Exactly one Signature element in the XML-DSig namespace is accepted. None, or more
            // than one, throws CryptographicException.
            if (nodeList.Count <= 0)
            {
                throw new CryptographicException("Verification failed: No Signature was found in the document.");
            }
            else if (nodeList.Count >= 2)
            {
                throw new CryptographicException("Verification failed: More that one signature was found for the document.");
            }

            // With verifySignatureOnly set to true, CheckSignature tests the signature against the
            // certificate's public key without validating the certificate itself. It returns false
            // if the signed content has changed.
            signedXml.LoadXml((XmlElement)nodeList[0]);

            // Check the signature and return the result.
            return signedXml.CheckSignature(cert, true);
        }
    }
}
