/*
 * Keeps one shared configuration object of type T. Initialize loads it from a file or creates it
 * there, and Save writes it back to that same file.
 */
using System.IO;
using System.Security;
using System.Timers;

namespace Solterix.Common
{
	public class SingletonConfig<T> : Singleton<T> where T : SingletonConfig<T>, new()
	{
		private string filename;

		public static void Initialize(string filename)
		{
			lock (instanceLock)
			{
				// Only the first call takes effect; a later call with another filename is ignored.
				if (instance != null)
				{
					return;
				}

				// In both branches the file is written back at once, so it exists afterwards.
				// AfterLoad runs only for a loaded file, not for a new T.
				if (File.Exists(filename))
				{
					instance = LoadFromFile(filename);
					instance.filename = filename;
					instance.Save();
				}
				else
				{
					instance = new T();
					instance.filename = filename;
					instance.Save();
				}
			}
		}

		protected virtual void AfterLoad()
		{
		}

		protected virtual void BeforeSave()
		{
		}

		/// <summary>
		/// filename is set only by Initialize, so Save relies on an instance that Initialize
		/// created.
		/// </summary>
		public void Save()
		{
			SaveToFile(filename, (T)this);
		}

		private static T LoadFromFile(string filename)
		{
			var config = Deserialize.FromXmlFile<T>(filename);
			config.AfterLoad();
			return config;
		}

		private static void SaveToFile(string filename, T config)
		{
			// Initialize already holds this lock when it calls Save. C# locks are reentrant, so
			// the call does not block.
			lock (instanceLock)
			{
				config.BeforeSave();
				Serialize.ToXmlFile(config, filename);
			}
		}
	}
}
