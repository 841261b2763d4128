using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Xml.Linq;
using PortalStub;
using Solterix.Common.Portal;
using Xunit;

namespace Tests
{
    public class PortalTests : IDisposable
    {
        private readonly PortalServer server;
        private readonly PortalInterface portal;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server and
        /// unchanged data.
        /// </summary>
        public PortalTests()
        {
            // Port 0 lets the system pick a free port; the probe is stopped so the server can bind
            // that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            server = new PortalServer(port, XDocument.Parse(
                "<Appliances><Appliance ID='7'><CissResponse ChallengeID='a+1'>first</CissResponse>" +
                "<CissResponse ChallengeID='b'>second</CissResponse></Appliance></Appliances>"));
            server.Start();
            // trust the stand-in's own certificate, and keep the default checks for every other
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) =>
                errors == SslPolicyErrors.None || cert.GetCertHashString() == server.Certificate.GetCertHashString();
            portal = new PortalInterface("serial", "build") { Proxy = new WebProxy("http://127.0.0.1:" + port) };
        }

        public void Dispose()
        {
            server.Stop();
        }

        [Fact]
        public void GetsAndDeletesCissResponses()
        {
            Assert.Equal(new[] { "first", "second" }, portal.GetCissResponses(7));
            portal.DeleteCissResponses(7, new[] { "a+1" });
            Assert.Equal(new[] { "second" }, portal.GetCissResponses(7));
        }

        [Fact]
        public void UnknownApplianceThrows()
        {
            // Assert.Throws matches the exact type, so a plain Exception is expected, not a
            // subclass.
            var ex = Assert.Throws<Exception>(() => portal.GetCissResponses(99));
            Assert.StartsWith("Invalid response from SOLTERIX Portal.", ex.Message);
        }
    }
}
