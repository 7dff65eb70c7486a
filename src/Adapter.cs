/*
 * Three thin element types that differ only in the value passed to BaseXmltv_Super, and none of
 * them takes supported attributes. Adapter and Composer call Import with el again after the base
 * constructor has received it, while Commentator leaves this to the base.
 */
using System.Xml;

namespace FENRIREL.common.xmltv
{
    public class Adapter : BaseXmltv_Super
    {
        public Adapter(XmlElement el = null) : base(c.q.ek(), null, el)
        {
            Import(el);
        }
        public Adapter(string value) : base(c.q.ek(), null, value) { }
    }

    public class Commentator : BaseXmltv_Super
    {
        public Commentator(XmlElement el = null) : base(c.q.em(), null, el) { }
        public Commentator(string value) : base(c.q.em(), null, value) { }
    }

    public class Composer : BaseXmltv_Super
    {
        public Composer(XmlElement el = null) : base(c.q.en(), null, el)
        {
            Import(el);
        }
        public Composer(string value) : base(c.q.en(), null, value) { }
    }

}
