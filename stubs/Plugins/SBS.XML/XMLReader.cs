// Stand-in for SBS.XML: parses an XML text with System.Xml into XMLNodes under a document node.
using System.Xml;

namespace SBS.XML
{
    public class XMLReader
    {
        public XMLNode read(string content)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(content);
            XMLNode root = new XMLNode();
            root.tagName = document.Name;
            root.children.Add(Convert(document.DocumentElement));
            return root;
        }

        private static XMLNode Convert(XmlElement element)
        {
            XMLNode node = new XMLNode();
            node.tagName = element.Name;
            foreach (XmlAttribute attribute in element.Attributes)
            {
                node.attributes[attribute.Name] = attribute.Value;
            }
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement)
                {
                    node.children.Add(Convert((XmlElement)child));
                }
                else if (child is XmlText || child is XmlCDataSection)
                {
                    node.cdata += child.Value;
                }
            }
            return node;
        }
    }
}
