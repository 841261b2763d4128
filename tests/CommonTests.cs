/*
 * Tests the Solterix.Common helpers: XML settings saved and loaded by file, string and stream;
 * licenses read from Base64-encoded XML; CSV splitting and writing; size-bounded text reads; and
 * stream copying. Settings and NamedLicense are the smallest subclasses these tests need, and
 * TempFile is also used by XmlSignerTests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Solterix.Common;
using Solterix.Common.License;
using Solterix.Common.Text;
using Xunit;

namespace Tests
{
    public class Settings : XmlConfig<Settings>
    {
        public string Name { get; set; } = "default";
    }

    public class NamedLicense : BaseLicense
    {
        public string Name;

        protected override void ReadProperties()
        {
            // Element returns null when the root has no Name child, so such a license throws
            // NullReferenceException here.
            Name = xmlDoc.Root.Element("Name").Value;
        }
    }

    public class CommonTests
    {
        public static string TempFile(string text)
        {
            var filename = Path.GetTempFileName();
            File.WriteAllText(filename, text);
            return filename;
        }

        [Fact]
        public void XmlConfigCreatesSavesAndLoads()
        {
            // A fresh GUID name means no file exists yet, so the plain load must fail, while the
            // load passed true is expected to give the default Name.
            var filename = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Assert.Throws<FileNotFoundException>(() => Settings.LoadFromFile(filename));
            Assert.Equal("default", Settings.LoadFromFile(filename, true).Name);

            var changed = new Settings { Name = "changed" };
            changed.SaveToFile(filename);
            Assert.Equal("changed", Settings.LoadFromFile(filename).Name);
            Assert.Equal("changed", Settings.LoadFromString(changed.SaveToString()).Name);

            var stream = new MemoryStream();
            changed.SaveToStream(stream);
            // The stream is rewound so the load reads what SaveToStream just wrote instead of
            // starting at its end.
            stream.Position = 0;
            Assert.Equal("changed", Settings.LoadFromStream(stream).Name);
        }

        [Fact]
        public void LicenseDecodesBase64Xml()
        {
            var encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes("<License><Name>Acme</Name></License>"));
            var license = new NamedLicense();
            license.LoadFromString(encoded);
            Assert.Equal("Acme", license.Name);

            license = new NamedLicense();
            license.LoadFromFile(TempFile(encoded));
            Assert.Equal("Acme", license.Name);

            // '<' is not a Base64 character, and raw XML like this is expected to fail with
            // FormatException.
            Assert.Throws<FormatException>(() => new NamedLicense().LoadFromString("<License/>"));
        }

        [Fact]
        public void CsvKeepsQualifiedAndEscapesInnerDelimiters()
        {
            // Quoted fields are expected to keep their quotes and inner comma, while WriteCSV
            // escapes a comma inside a value with a backslash instead of quoting it.
            Assert.Equal(new[] { "a", "\"b,c\"", "d" }, Utils.SplitCSV("a,\"b,c\",d"));
            Assert.Equal(@"a\,b,c", Utils.WriteCSV(new List<string> { "a,b", "c" }));
        }

        [Fact]
        public void TextFileAndStreamCopy()
        {
            var filename = TempFile("hello");
            Assert.Equal("hello", TextFile.GetText(filename, 5));
            // The file holds 5 bytes, so a limit of 5 returns the text and a limit of 4 is
            // expected to return an empty string.
            Assert.Equal("", TextFile.GetText(filename, 4));

            var data = new byte[20000];
            // A fixed seed gives the same 20000 bytes on every run.
            new Random(1).NextBytes(data);
            var output = new MemoryStream();
            StreamHelper.Copy(new MemoryStream(data), output);
            Assert.Equal(data, output.ToArray());
        }
    }
}
