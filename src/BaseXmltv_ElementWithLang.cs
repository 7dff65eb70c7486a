/*
 * Text-only XMLTV element whose sole allowed attribute is "lang", reached through the Lang
 * property; the parent class drops it on export when it is empty.
 */
using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv {
    public abstract class BaseXmltv_ElementWithLang : BaseXmltv_ElementNonEmpty {
        /// <summary>
        /// Reads null when the attribute is missing or empty; setting stores the value, including
        /// null.
        /// </summary>
        public string Lang {
            get {
                return GetAttribute("lang");
            }

            set {
                SetAttribute("lang", value);
            }
        }

        protected BaseXmltv_ElementWithLang(string name, XmlElement el) : base(name, new List<string>() { "lang" }, el) {
        }

        protected BaseXmltv_ElementWithLang(string name, string value = null, Dictionary<string, string> attrList = null) : base(name, new List<string>() { "lang" }, value, attrList) {
        }

        public static List<string> SupportedAttributes() {
            return new List<string>() { "lang" };
        }
    }
}
