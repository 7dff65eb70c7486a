/*
 * Exposes two attributes, c.q.eb() and c.q.df(), as typed properties backed by the base attribute
 * store, and reports them as the supported list.
 */
using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv
{
   
        public class PreviouslyShown : BaseXmltv_Super, IXmlElementBase
        {

            public XmltvDateTime Start
            {
                // Each read builds a new XmltvDateTime from the stored text, so changes to the
                // returned object are not written back. The setter stores value.ToString().
                get { return new XmltvDateTime(GetAttribute(c.q.eb())); }
                set { SetAttribute(c.q.eb(), value.ToString()); }
            }
            public string Channel
            {
                get { return GetAttribute(c.q.df()); }
                set { SetAttribute(c.q.df(), value); }
            }

            public PreviouslyShown(XmlElement el = null)
         : base(c.q.ec(), new List<string> { c.q.eb(), c.q.df() }, el)
            {

            }
            public PreviouslyShown(Dictionary<string, string> attrList = null)
            : base(c.q.ec(), new List<string> { c.q.eb(), c.q.df() }, null, attrList)
            {

            }

            public static List<string> SupportedAttributes()
            {
                return new List<string> { c.q.eb(), c.q.df() };
            }
        }
    
}
