// Stand-in for SBS.XML: one parsed XML element (tag, attributes, text, child elements).
using System.Collections.Generic;

namespace SBS.XML
{
    public class XMLNode
    {
        public string tagName;
        public Dictionary<string, string> attributes = new Dictionary<string, string>();
        public List<object> children = new List<object>();
        public string cdata = "";
    }
}
