using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv
{
    /// <summary>
    /// Description of a programme.
    /// </summary>
    /// There can be any number of these, with different languages.
    public class Description : BaseXmltv_ElementWithLang
    	{
        /// <summary>
        /// Builds the description from an existing desc element; reading the element is left to the
        /// base class.
        /// </summary>
        public Description(XmlElement el) : base(rs.desc(), el)
        {
        }
	
        /// <summary>
        /// Puts the language into the attribute map under the key from rs.Lang(), so the
        /// description is written with its language.
        /// </summary>
        public Description(string value, string language) : base(rs.desc(), value, new Dictionary<string, string> {{rs.Lang(), language}})
        {
        }

        public Description(string value = null, Dictionary<string, string> attrList = null) : base(rs.desc(), value, attrList)
        {
        }
	}
}
