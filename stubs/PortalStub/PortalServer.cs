// Stand-in for the vendor's portal server, which can't be had here. PortalInterface reaches it through its
// Proxy setting: its https request arrives as a proxy CONNECT, and the stand-in itself ends the tunnel's TLS with a
// self-signed certificate made at start (Certificate; Main prints its thumbprint), which the caller must trust.
// It answers GetCissResponses and DeleteCissResponses from an XML data file held in memory for the run (appliances
// by ID, each with its CISS responses and the challenge ID each answers), and checks neither the Serial nor the
// Build that it is sent.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace PortalStub
{
    public class PortalServer
    {
        private readonly TcpListener listener;
        private readonly XDocument data;

        public X509Certificate2 Certificate { get; private set; }

        public PortalServer(int port, XDocument data)
        {
            this.data = data;
            this.listener = new TcpListener(IPAddress.Loopback, port);
            var request = new CertificateRequest("CN=PortalStub", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            this.Certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        }

        public static void Main(string[] args)
        {
            var server = new PortalServer(int.Parse(args[0]), XDocument.Load(args[1]));
            server.Start();
            Console.WriteLine("Portal stand-in listening on port " + args[0] + "; certificate thumbprint " +
                server.Certificate.GetCertHashString() + "; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }

                try
                {
                    using (client)
                    using (var plain = client.GetStream())
                    using (var tls = new SslStream(plain))
                    {
                        if (!ReadHead(plain).StartsWith("CONNECT "))
                        {
                            Write(plain, "HTTP/1.1 405 Method Not Allowed\r\nContent-Length: 0\r\n\r\n");
                            continue;
                        }
                        Write(plain, "HTTP/1.1 200 Connection established\r\n\r\n");
                        tls.AuthenticateAsServer(Certificate);

                        XElement answer;
                        try
                        {
                            answer = Answer(XDocument.Parse(FormField(ReadBody(tls), "XMLData")).Root);
                        }
                        catch (Exception ex)
                        {
                            answer = Result(400, "Bad request: " + ex.Message);
                        }

                        var body = answer.ToString();
                        Write(tls, "HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " +
                            Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body);
                    }
                }
                catch (Exception)
                {
                    // the caller dropped the connection or refused the certificate
                }
            }
        }

        private static string ReadHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                var b = stream.ReadByte();
                if (b < 0)
                {
                    throw new EndOfStreamException();
                }
                head.Append((char)b);
            }
            return head.ToString();
        }

        private static string ReadBody(Stream stream)
        {
            var length = ReadHead(stream).Split("\r\n").Where(h => h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                .Select(h => int.Parse(h.Substring("Content-Length:".Length))).Single();
            var body = new byte[length];
            stream.ReadExactly(body, 0, length);
            return Encoding.UTF8.GetString(body);
        }

        private static void Write(Stream stream, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string FormField(string body, string name)
        {
            foreach (var pair in body.Split('&'))
            {
                var parts = pair.Split('=', 2);
                if (parts.Length == 2 && WebUtility.UrlDecode(parts[0]) == name)
                {
                    return WebUtility.UrlDecode(parts[1]);
                }
            }
            throw new ArgumentException("No form field " + name);
        }

        private XElement Answer(XElement request)
        {
            var command = (string)request.Element("Command");
            var parameters = request.Element("Parameter");
            if (command != "GetCissResponses" && command != "DeleteCissResponses")
            {
                return Result(400, "Unknown command " + command);
            }

            lock (data)
            {
                var applianceID = (string)parameters.Element("ApplianceID");
                var appliance = data.Root.Elements("Appliance").FirstOrDefault(a => (string)a.Attribute("ID") == applianceID);
                if (appliance == null)
                {
                    return Result(404, "Unknown appliance " + applianceID);
                }

                if (command == "GetCissResponses")
                {
                    return Result(250, "OK", new XElement("CissResponses",
                        appliance.Elements("CissResponse").Select(r => new XElement("CissResponse", r.Value))));
                }

                var ids = parameters.Element("ChallengeIDs").Elements("ChallengeID").Select(id => id.Value).ToList();
                appliance.Elements("CissResponse").Where(r => ids.Contains((string)r.Attribute("ChallengeID"))).Remove();
                return Result(250, "OK");
            }
        }

        private static XElement Result(int code, string text, XElement data = null)
        {
            return new XElement("SOLTERIX", new XElement("ResultCode", code), new XElement("ResultText", text),
                new XElement("ResultData", data));
        }
    }
}
