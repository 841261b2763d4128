/*
 * Builds the XML request sent to the portal. It keeps a Command element that holds the name and a
 * Parameter element that collects child values, and AsString wraps both in a fresh SOLTERIX root.
 */
using System;
using System.Xml.Linq;

namespace Solterix.Common.Portal
{
    public class Command
    {
        private XElement command = new XElement("Command");
        private XElement parameters = new XElement("Parameter");


        public string CommandName
        {
            get
            {
                return GetCommand();
            }
            set
            {
                SetCommand(value);
            }
        }


        public Command(string name)
        {
            CommandName = name;
        }


        private string GetCommand()
        {
            return command.Value;
        }

        private void SetCommand(string name)
        {
            command.Value = name;
        }


        public void Clear()
        {
            // Only the parameters are removed; the command name stays.
            parameters.RemoveAll();
        }

        public void AddParameter(string name, string value)
        {
			// The value goes in as CDATA, so characters such as < and & pass through unparsed. The
			// name has to be a valid XML element name.
			parameters.Add(new XElement(name, new XCData(value)));
        }

        public void AddParameter(XElement element)
        {
            parameters.Add(element);
        }


        public string AsString()
        {
            var doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            var root = new XElement("SOLTERIX");
            root.SetAttributeValue("Version", "1.1");
            doc.Add(root);
            // LINQ to XML adds a copy when an element already has a parent, so a second call to
            // AsString still yields the current command and parameters.
            root.Add(command);
            root.Add(parameters);
            return doc.ToString();
        }
    }
}
