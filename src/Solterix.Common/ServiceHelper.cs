using System;
using System.Net.Security;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Reflection;

namespace Solterix.Common
{
	public class ServiceHelper
	{
		/// <summary>
		/// Returns the path to the base directory.
		/// </summary>
		/// <returns>Returns the path to the base directory.</returns>
		public static String GetBasePath()
		{
			// One level above the binaries, e.g. C:\app\bin gives C:\app. A drive root has no
			// parent, so this throws.
			return Directory.GetParent(GetBinaryPath()).FullName;
		}

		/// <summary>
		/// Returns the path to the application binaries.
		/// </summary>
		/// <returns>Returns the path to the application binaries.</returns>
		public static String GetBinaryPath()
		{
			// This is the folder of the assembly holding this class, not necessarily the entry
			// program's.
			return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		}

		/// <summary>
		/// Returns the path to the configuration directory.
		/// </summary>
		/// <returns>Returns the path to the configuration directory.</returns>
		public static String GetConfigPath()
		{
			return Path.Combine(GetBasePath(), "cfg");
		}
	}
}
