/*
 * Fetches an XML document through a credentialed resolver and returns one attribute, named by
 * element, from elements named mainbody. An empty username or password falls back to a built-in
 * one.
 */
using System.Net;
using System.Xml;
using MiteRix.Logging;

namespace MiteRix.Xml
{
    public class XmlOnlineReader
    {
        

        public static string GetValueFromXml(string location, string element, string mainbody = "version", string password = "", string username = "") {
            XmlReader xmlreader;
            string value = null;

            if(password == ""){
                password = "WEB_PASSWORD";
            }

            if(username == ""){
                username = "launcher";
            }

            var resolver = new XmlSecureResolver(new XmlUrlResolver(), "http://service.example/");
			resolver.Credentials = new NetworkCredential(username, password, "http://service.example/");
			var settings = new XmlReaderSettings();
			settings.XmlResolver = resolver;
			// XmlReader.Create opens location through the configured resolver, so the credentials
			// apply to fetching the document itself.
			xmlreader = XmlReader.Create(location, settings);

            // Scanning continues to the end, so when several mainbody elements carry the
            // attribute, the last one's value is returned.
            while (xmlreader.Read()) {
				if (xmlreader.NodeType == XmlNodeType.Element) {
					if (xmlreader.Name == mainbody) {
						if (xmlreader.HasAttributes) {
							if(xmlreader.GetAttribute(element) != null){
                                value = xmlreader.GetAttribute(element);
                                Log.File("XML " + element + " read: " + xmlreader.GetAttribute(element));
                            }
						}
					}
                }
			}

            if (value == null) {
                Log.Error("Element" + element + "doestn exist");
            }

            xmlreader.Dispose();

            return value;
        }


    }
}
