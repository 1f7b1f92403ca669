using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ValleTec.Encoding
{
    /// <summary>
    /// A string dictionary the XmlSerializer can write and read, as
    /// &lt;item key="..."&gt;value&lt;/item&gt; elements.
    /// </summary>
    public class SerializableDictionary : Dictionary<string, string>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (empty)
                return;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "item")
                {
                    string key = reader.GetAttribute("key");
                    this[key] = reader.ReadElementContentAsString();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var item in this)
            {
                writer.WriteStartElement("item");
                writer.WriteAttributeString("key", item.Key);
                writer.WriteString(item.Value);
                writer.WriteEndElement();
            }
        }
    }
}
