/*
 * A text-only element with no supported attributes, built from an XmlElement or a plain value.
 */
using System.Xml;

namespace FENRIREL.common.xmltv
{
    public class Colour : BaseXmltv_Super
    {
        public Colour(XmlElement el) : base(c.q.eh(), null, el) { }
        public Colour(string value = null)
         : base(c.q.eh(), null, value)
        {
        }
    }
}
