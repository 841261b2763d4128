/*
 * Saves a Pop3Client.xml with a hostname and port, runs Program.Main with console output captured,
 * and checks the printed hostname, port and a Timeout of 900 that the test leaves unset.
 */
using System.IO;
using Solterix.Common;
using Xunit;

namespace Tests
{
    public class Pop3ClientTests
    {
        [Fact]
        public void MainPrintsTheSavedSettings()
        {
            Directory.CreateDirectory(ServiceHelper.GetConfigPath());
            var saved = new Pop3Client.Configuration { Hostname = "mail.test", Port = 995 };
            Serialize.ToXmlFile(saved, Path.Combine(ServiceHelper.GetConfigPath(), "Pop3Client.xml"));

            var output = new StringWriter();
            var console = System.Console.Out;
            System.Console.SetOut(output);
            try
            {
                Pop3Client.Program.Main(new string[0]);
            }
            finally
            {
                // Restoring Console.Out in finally keeps later output on the real console even if
                // Main throws.
                System.Console.SetOut(console);
            }

            Assert.Contains("Hostname: mail.test", output.ToString());
            Assert.Contains("Port: 995", output.ToString());
            Assert.Contains("Timeout: 900", output.ToString());
        }
    }
}
