using System;

namespace FENRIREL.common.xmltv
{
    /// <summary>
    /// For base interaction: name, value, attributes, import xml, export xml.
    /// </summary>
    public interface IXmlElementBase
    {
        /// <summary>
        /// Read-only, so implementers fix the element name themselves.
        /// </summary>
        string Name { get;  }
        String Value { get; set; }
        System.Collections.Generic.Dictionary<string, string> Attributes { get; set; }
        /// <summary>
        /// Takes the target document because new nodes have to be created by it.
        /// </summary>
        System.Xml.XmlElement Export(System.Xml.XmlDocument doc);
        void Import(System.Xml.XmlElement el);
    }
}
