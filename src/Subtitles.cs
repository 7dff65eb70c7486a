/*
 * Wraps an element with one supported attribute, c.q.ed(), exposed as Type, plus an optional
 * Language child. Import reads the base part and then the first c.q.ef() child. Export writes the
 * base element and appends the Language after it.
 */
using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv
{
  
        public class Subtitles : BaseXmltv_Super
        {
            public string Type
            {
                get { return GetAttribute(c.q.ed()); }
                set { SetAttribute(c.q.ed(), value); }
            }

            Language _language;
            public Language Language { get { return _language; } set { _language = value; } }

            /// <summary>
            /// The base is built without el, and Import is then called so that the Language child
            /// is read as well.
            /// </summary>
            public Subtitles(XmlElement el) : base(c.q.ee(), new List<string> { c.q.ed() })
            {
                Import(el);
            }

            public Subtitles(Dictionary<string, string> attrList = null) : base(c.q.ee(), new List<string> { c.q.ed() }, null, attrList)
            {

            }

            /// <summary>
            /// Declared with new, so a caller holding a BaseXmltv_Super reference reaches the base
            /// Import and skips the Language child. The same holds for Export.
            /// </summary>
            public new void Import(XmlElement el)
            {
                base.Import(el);
                if (el == null)
                    return;

                XmlElement e = (XmlElement)el.SelectSingleNode(c.q.ef());
                if (e != null)
                    Language = new Language(e);
            }
            public new XmlElement Export(XmlDocument iDoc)
            {
                XmlElement e = base.Export(iDoc);
                // Nothing is appended when the base returns null, so the Language is dropped in
                // that case.
                if (e != null && Language != null)
                {
                    e.AppendChild(Language.Export(e.OwnerDocument));
                }

                return e;
            }
            public static List<string> SupportedAttributes()
            {
                return new List<string> { c.q.ed() };
            }

        }

    
}
