/*
 * A language-tagged text element. The two-string constructor puts the language into a one-entry
 * dictionary under the c.q.ii() key before passing it to BaseXmltv_ElementWithLang.
 */
using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv
{
   
        public class SubTitle : BaseXmltv_ElementWithLang
        {
            public SubTitle(XmlElement el) : base(c.q.hv(), el) { }
            public SubTitle(string value, string language) : base(c.q.hv(), value, new Dictionary<string, string> { { c.q.ii(), language } }) { }
            public SubTitle(
                   string value = null,
                   Dictionary<string, string> attrList = null) : base(c.q.hv(), value, attrList)
            {
            }
        }

    
}
