using System.IO;
using MiteRix.Xml;
using Xunit;

namespace MiteRix.Tests
{
    public class XmlLocalReaderTests
    {
        [Fact]
        public void ReadsElementUnderMainbody()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<version><build>42</build><channel>beta</channel></version>");

            Assert.Equal("beta", XmlLocalReader.GetValueFromXml(file, "channel"));
        }

        [Fact]
        public void OtherRootGivesNull()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<settings><channel>beta</channel></settings>");

            Assert.Null(XmlLocalReader.GetValueFromXml(file, "channel"));
        }
    }
}
