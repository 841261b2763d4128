// Stand-in for the vendor's portal server, which can't be had here. PortalInterface reaches it through its
// Proxy setting. It answers GetCissResponses and DeleteCissResponses from an XML data file held in memory for
// the run (appliances by ID, each with its CISS responses and the challenge ID each answers), and checks
// neither the Serial nor the Build that it is sent.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace PortalStub
{
    public class PortalServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly XDocument data;

        public PortalServer(int port, XDocument data)
        {
            this.data = data;
            // the Host header is the portal's, so only a wildcard host takes the proxied request
            this.listener.Prefixes.Add("http://*:" + port + "/");
        }

        public static void Main(string[] args)
        {
            new PortalServer(int.Parse(args[0]), XDocument.Load(args[1])).Start();
            Console.WriteLine("Portal stand-in listening on port " + args[0] + "; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }

                XElement answer;
                try
                {
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        answer = Answer(XDocument.Parse(FormField(reader.ReadToEnd(), "XMLData")).Root);
                    }
                }
                catch (Exception ex)
                {
                    answer = Result(400, "Bad request: " + ex.Message);
                }

                var bytes = Encoding.UTF8.GetBytes(answer.ToString());
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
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
