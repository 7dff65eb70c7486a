/*
 * A language-tagged text element. The two-string constructor puts lang into a one-entry dictionary
 * under the c.q.ii() key before passing it to BaseXmltv_ElementWithLang.
 */
using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv
{
   
        public class Title : BaseXmltv_ElementWithLang
        {
            public Title(XmlElement el) : base(c.q.hu(), el) { }
            public Title(string value, string lang) : base(c.q.hu(), value, new Dictionary<string, string> { { c.q.ii(), lang } }) { }
            public Title(
                string value = null,
                Dictionary<string, string> attrList = null)
                : base(c.q.hu(), value, attrList)
            {
            }
        }
    
}
