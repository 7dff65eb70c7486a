using System.Xml;

namespace FENRIREL.common.xmltv
{
        /// <summary>
        /// Text-only video quality element, with no attributes.
        /// </summary>
        public class Quality : BaseXmltv_Super
        {
            public Quality(XmlElement el) : base(c.q.ei(), null, el) { }
            public Quality(string value = null)
             : base(c.q.ei(), null, value)
            {
            }
        }
    
}
