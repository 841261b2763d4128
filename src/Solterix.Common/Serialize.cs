/*
 * Writes any object as indented UTF-8 XML with XmlSerializer, to a stream, a string or a file. The
 * string and file forms both go through ToXmlStream.
 */
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace Solterix.Common
{
	public class Serialize
	{
		public static void ToXmlStream(object obj, Stream stream)
		{
			var nameSpaces = new XmlSerializerNamespaces();
			nameSpaces.Add("rdx", "www.vendor.example");

			var xmlWriterSettings = new System.Xml.XmlWriterSettings();
			xmlWriterSettings.Indent = true;
			xmlWriterSettings.Encoding = System.Text.Encoding.UTF8;

			using (var xmlWriter = System.Xml.XmlWriter.Create(stream, xmlWriterSettings))
			{
				// The runtime type is used, so the fields of a derived class are written too.
				var serializer = new XmlSerializer(obj.GetType());
				serializer.Serialize(xmlWriter, obj, nameSpaces);
			}
		}

		public static string ToXmlString(object obj)
		{
			using (var stream = new MemoryStream())
			{
				ToXmlStream(obj, stream);
				// By this point the writer has been disposed and flushed. The UTF-8 byte order
				// mark it wrote decodes to U+FEFF, which is stripped here.
				return System.Text.Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF');
			}
		}

		public static void ToXmlFile(object obj, string filename)
		{
			// FileMode.Create replaces any existing file.
			using (var stream = new FileStream(filename, FileMode.Create))
			{
				ToXmlStream(obj, stream);
				stream.Close();
			}
		}
	}
}
