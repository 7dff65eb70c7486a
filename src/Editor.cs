/*
 * Represents an editor credit, built either from an XML element through Import or from a plain
 * text value.
 */
using System.Xml;

namespace FENRIREL.common.xmltv
{
    /// <summary>
    /// Editor
    /// </summary>
    public class Editor : BaseXmltv_Super
        {
        public Editor(XmlElement el = null) : base(rs.editor(), null, el)
        {
            Import(el);
        }

        public Editor(string value) : base(rs.editor(), null, value, null)
        {}

    }
}
