/*
 * Reads the text of a named element from a local XML file whose root element must be named
 * mainbody. It returns null and logs an error when the root differs or no such element exists.
 */
using System;
using System.Xml;
using MiteRix.Logging;

namespace MiteRix.Xml
{
    public class XmlLocalReader
    {

        public static string GetValueFromXml(string location, string element, string mainbody = "version")
        {

            string value = null;

            XmlTextReader reader = new XmlTextReader(location);
            // With no resolver, external DTDs and entities are not loaded.
            reader.XmlResolver = null;
            reader.MoveToContent();

            if (reader.NodeType == XmlNodeType.Element && reader.Name == mainbody)
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == element)
                        {
                            // ReadFrom consumes the whole element, and its Value joins all
                            // descendant text; closing the reader then ends the loop, so the first
                            // match wins.
                            if (System.Xml.Linq.XNode.ReadFrom(reader) is System.Xml.Linq.XElement el)
                            {
                                value = el.Value;
                                reader.Close();
                            }
                        }
                    }
                }

                if (value == null)
                {
                    Log.Error("Element" + element + "doestn exist");
                }

                reader.Dispose();

                return value;
            }
            else
            {
                reader.Close();
                Log.Error("Element" + element + "doestn exist");
                return null;
            }

        }


    }
}
