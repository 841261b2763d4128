/*
 * Turns base64 text, from a string or a file, into UTF-8 XML and keeps it for subclasses, which
 * read their fields in ReadProperties.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Linq;

namespace Solterix.Common.License
{
	public class BaseLicense
	{
		protected XDocument xmlDoc;

		public BaseLicense()
		{
		}

		public void LoadFromString(string license)
		{
			Decode(license);
		}

		public void LoadFromFile(string filename)
		{
			Decode(File.ReadAllText(filename));
		}

		/// <summary>
		/// Invalid base64 or malformed XML throws before xmlDoc is replaced and before
		/// ReadProperties runs.
		/// </summary>
		private void Decode(string base64EncodedData)
		{
			string licenseData = Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedData));
			xmlDoc = XDocument.Load(new StringReader(licenseData));
			ReadProperties();
		}

		/// <summary>
		/// Called after each successful decode. The base version reads nothing.
		/// </summary>
		protected virtual void ReadProperties()
		{

		}
	}
}
