/*
 * Loads and saves a configuration class T as XML through XmlSerializer. T derives from
 * XmlConfig<T>, so the static loaders return the concrete type.
 */
using System.IO;

namespace Solterix.Common
{
    /// <summary>
    /// Xml configuration based on xml serialization.
    /// </summary>
    /// <typeparam name="T">Class which should be used as content of configuration</typeparam>
    public class XmlConfig<T> where T : XmlConfig<T>, new()
    {
        public static T LoadFromFile(string filename, bool createConfig = false)
        {
            T config;

            if (File.Exists(filename))
            {
                config = Deserialize.FromXmlFile<T>(filename);
                // A loaded file is written back at once, so the file on disk matches the current
                // serialized form of T.
                XmlConfig<T>.SaveToFile(filename, config);
            }
            else
            {
                // A missing file throws FileNotFoundException unless createConfig asks for a
                // default T, which is saved to that file first.
                if (createConfig)
                {
                    config = new T();
                    // This branch calls the virtual SaveToFile, so a subclass override applies
                    // here. The branch for a loaded file uses the static one instead.
                    config.SaveToFile(filename);
                }
                else
                {
                    throw new System.IO.FileNotFoundException("Config file not found: " + filename);
                }
            }

            return config;
        }

        public static T LoadFromStream(Stream stream)
        {
            // Loading from a stream or a string writes nothing back.
            return Deserialize.FromXmlStream<T>(stream);
        }

        public static T LoadFromString(string configString)
        {
            return Deserialize.FromXmlString<T>(configString);
        }

        public virtual void SaveToFile(string filename)
        {
            SaveToFile(filename, this);
        }

        public virtual void SaveToStream(Stream stream)
        {
            Serialize.ToXmlStream(this, stream);
        }

        public virtual string SaveToString()
        {
            return Serialize.ToXmlString(this);
        }

        public static void SaveToFile(string filename, object configObject)
        {
            Serialize.ToXmlFile(configObject, filename);
        }
    }
}
