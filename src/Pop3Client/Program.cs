/*
 * Makes sure the configuration folder exists, loads Pop3Client.xml from it into Configuration,
 * then prints five of the loaded settings from Configuration.Instance to the console.
 */
using System;
using System.IO;
using Solterix.Common;

namespace Pop3Client
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Directory.CreateDirectory(ServiceHelper.GetConfigPath());
            Configuration.Initialize(Path.Combine(ServiceHelper.GetConfigPath(), "Pop3Client.xml"));

            var config = Configuration.Instance;
            Console.WriteLine("Hostname: " + config.Hostname);
            Console.WriteLine("Port: " + config.Port);
            Console.WriteLine("Security: " + config.Security);
            Console.WriteLine("Username: " + config.Username);
            Console.WriteLine("Timeout: " + config.Timeout);
        }
    }
}
