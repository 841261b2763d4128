/*
 * Calls the portal API. Each public operation builds a Command that already carries Serial and
 * Build, adds its own parameters and hands it to SendRequest. SendRequest posts the command XML as
 * the single form field XMLData, parses the reply into a Response and throws unless ResultCode is
 * 250, so callers only ever get successful results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Solterix.Common.Http;

namespace Solterix.Common.Portal
{
    public class PortalInterface
    {
        private const string API_URL = "https://pi.vendor.example/api.php";


        public string SerialNumber { get; set; }

        public string Build { get; set; }

        public System.Net.WebProxy Proxy { get; set; }


        public PortalInterface()
        {
            this.SerialNumber = "";
            this.Build = "";
        }

        public PortalInterface(string serialNumber, string build)
        {
            this.SerialNumber = serialNumber;
            this.Build = build;
        }


        public string[] GetCissResponses(int applianceID)
        {
            // The reply is read as ResultData/CissResponses with one CissResponse child per entry.
            // The text of each child becomes one array item, in document order.
            var command = GetCommand("GetCissResponses");
            command.AddParameter("ApplianceID", applianceID.ToString());

            var rs = SendRequest(command);
            var itemList = new List<string>();
            foreach (var item in rs.ResultData.Element("CissResponses").Elements("CissResponse"))
            {
                itemList.Add(item.Value);
            }

            return itemList.ToArray();
        }

        public void DeleteCissResponses(int applianceID, string[] challengeIDs)
        {
            // The IDs go out as one nested parameter, for example
            // <ChallengeIDs><ChallengeID>7</ChallengeID></ChallengeIDs>. An empty array sends an
            // empty ChallengeIDs element.
            var ids = new XElement("ChallengeIDs");
            foreach (var item in challengeIDs)
            {
                ids.Add(new XElement("ChallengeID", item));
            }

            var command = GetCommand("DeleteCissResponses");
            command.AddParameter("ApplianceID", applianceID.ToString());
            command.AddParameter(ids);

            // Only the result code is checked; the reply data is discarded.
            SendRequest(command);
        }


        /// <summary>
        /// Serial and Build are added first in every command, using the property values current at
        /// the time of the call.
        /// </summary>
        private Command GetCommand(string name)
        {
            var command = new Command(name);
            command.AddParameter("Serial", SerialNumber);
            command.AddParameter("Build", Build);
            return command;
        }

        private Response SendRequest(Command command)
        {
            Response result = null;

            // A new HttpPost is made for each request, so a Proxy changed between calls takes
            // effect on the next one.
            var post = new HttpPost(API_URL);
            post.Proxy = Proxy;
            var postParams = new PostParamCollection();

            postParams.Add(new PostParam("XMLData", command.AsString()));
            result = new Response(post.DoPost(postParams));

            if (result.ResultCode != 250)
            {
                throw new Exception("Invalid response from SOLTERIX Portal." + result.ResultText);
            }

            return result;
        }
    }
}
