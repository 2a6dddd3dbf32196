/*
 * Uploads a small XML file with Uploadtest, then reads an attribute of its root from the served
 * URL. An attribute that is absent gives null.
 */
using System.IO;
using MiteRix.Upload;
using MiteRix.Xml;
using Xunit;

namespace MiteRix.Tests
{
    public class XmlOnlineReaderTests
    {
        [Fact]
        public void ReadsAttributeOfServedFile()
        {
            var file = Path.GetTempFileName();
            // Here the values sit in attributes of the version root, unlike the local reader,
            // which reads child elements.
            File.WriteAllText(file, "<version build=\"42\" channel=\"beta\"><notes/></version>");
            new UploaderSync("http://service.example/open/xml/version.xml", file).Uploadtest();

            Assert.Equal("beta", XmlOnlineReader.GetValueFromXml("http://service.example/open/xml/version.xml", "channel"));
            Assert.Null(XmlOnlineReader.GetValueFromXml("http://service.example/open/xml/version.xml", "missing"));
        }
    }
}
