/*
 * A text-only element with no supported attributes, built from an XmlElement or from a plain
 * value.
 */
using System.Xml;

namespace FENRIREL.common.xmltv
{
        public class Aspect : BaseXmltv_Super
        {
            public Aspect(XmlElement el) : base(c.q.eg(), null, el) { }
            public Aspect(string value = null)
             : base(c.q.eg(), null, value)
            {
            }
        }
   
}
