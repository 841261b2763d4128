using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace Solterix.Common
{
	public class Deserialize
	{
		public static T FromXmlStream<T>(Stream stream)
		{
			var serializer = new XmlSerializer(typeof(T));
			return (T)serializer.Deserialize(stream);
		}

		public static T FromXmlString<T>(string xml)
		{
			// read as UTF-8 bytes, so a text that still starts with a byte-order mark loads too
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
			{
				return FromXmlStream<T>(stream);
			}
		}

		public static T FromXmlFile<T>(string filename)
		{
			using (var stream = File.OpenRead(filename))
			{
				return FromXmlStream<T>(stream);
			}
		}
	}
}
