/*
 * Checks that XmlLocalReader returns a child element's text only when the root element is version,
 * and null otherwise.
 */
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

            // channel is found as a direct child of the version root.
            Assert.Equal("beta", XmlLocalReader.GetValueFromXml(file, "channel"));
        }

        [Fact]
        public void OtherRootOrMissingElementGivesNull()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<settings><channel>beta</channel></settings>");
            var missing = Path.GetTempFileName();
            File.WriteAllText(missing, "<version><build>42</build></version>");

            // The same element under a settings root is not found.
            Assert.Null(XmlLocalReader.GetValueFromXml(file, "channel"));
            // A version root that lacks the element also gives null.
            Assert.Null(XmlLocalReader.GetValueFromXml(missing, "channel"));
        }
    }
}
