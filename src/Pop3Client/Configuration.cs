/*
 * Holds the POP3 server address, port, security mode, user name and timeout as settable
 * properties.
 */
using System;

namespace Pop3Client
{
    public class Configuration : Solterix.Common.SingletonConfig<Configuration>
    {
        public String Hostname { get; set; }
        public int Port { get; set; }
        public int Security { get; set; }
        public String Username { get; set; }
        public int Timeout { get; set; }

        /// <summary>
        /// Starts with an empty host and user name, port 110 with no encryption, and a timeout of
        /// 900.
        /// </summary>
        public Configuration()
        {
            this.Hostname = "";
            this.Port = 110; // unencrypted port
            this.Security = 0; // no encryption
            this.Username = "";
            this.Timeout = 900;
        }
    }
}
