/*
 * Parses a portal reply: it reads ResultCode, ResultText and ResultData from the root element and
 * keeps the whole document for AsString.
 */
using System;
using System.Xml.Linq;

namespace Solterix.Common.Portal
{
    public class Response
    {
        private XDocument doc;


        public int ResultCode { get; private set; }

        public string ResultText { get; private set; }

        public XElement ResultData { get; private set; }


        public Response(string xml)
        {
            doc = XDocument.Parse(xml);

            // ResultCode and ResultText have to be present, and the code has to be numeric.
            // ResultData is optional and stays null when it is absent.
            this.ResultCode = Convert.ToInt32(doc.Root.Element("ResultCode").Value);
            this.ResultText = doc.Root.Element("ResultText").Value;
            this.ResultData = doc.Root.Element("ResultData");
        }


        public string AsString()
        {
            return doc.ToString();
        }
    }
}
