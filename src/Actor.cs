/*
 * Models a cast entry as a BaseXmltv_Super element with text and one supported attribute,
 * c.q.ep(), which is mirrored into Role. Import and Export only forward to the base.
 */
using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv
{
   
        public class Actor : BaseXmltv_Super, IXmlElementBase
        {
            public string Role { get; set; }
            public Actor(XmlElement el = null) : base(c.q.eo(), new List<string> { c.q.ep() }, el)
            {
            }
            /// <summary>
            /// Role is set only when the dictionary holds the c.q.ep() key, and the same dictionary
            /// still reaches the base.
            /// </summary>
            public Actor(string value = null, Dictionary<string, string> attrList = null) : base(c.q.eo(), new List<string> { c.q.ep() }, value, attrList)
            {
                if (attrList != null && attrList.ContainsKey(c.q.ep()))
                    Role = attrList[c.q.ep()];
            }
            /// <summary>
            /// Wraps the role in a one-entry dictionary, so both the base and Role hold it.
            /// </summary>
            public Actor(string value, string role) : base(c.q.eo(), new List<string> { c.q.ep() }, value,
                new Dictionary<string, string>() { { c.q.ep(), role } })
            {
                Role = role;
            }

            public new void Import(XmlElement el)
            {
                base.Import(el);
            }
            public new XmlElement Export(XmlDocument iDoc)
            {
                return base.Export(iDoc);
            }

            public static List<string> SupportedAttributes()
            {
                return new List<string> { c.q.ep() };
            }
        }

    
}
