/*
 * Base for XMLTV elements that are dropped from output when they have no text. Both Export
 * overloads return null for a null or empty Value and otherwise hand off to the base unchanged.
 */
using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv {
    public abstract class BaseXmltv_ElementNonEmpty : BaseXmltv_Super {
        protected BaseXmltv_ElementNonEmpty(string name, List<string> validAttrs, XmlElement el) : base(name, validAttrs, el) {
        }

        protected BaseXmltv_ElementNonEmpty(string name, List<string> validAttrs, string value = null, Dictionary<string, string> attrList = null) : base(name, validAttrs, value, attrList) {
        }

        /// <summary>
        /// These hide rather than override the base methods, so the rule holds only for calls made
        /// through this type or a subclass.
        /// </summary>
        public XmlElement Export(XmlDocument doc = null) {
            if (string.IsNullOrEmpty(this.Value)) {
                return null;
            }

            return base.Export(doc);
        }

        public XmlElement Export(XmlDocument doc, List<string> validAttrs) {
            if (string.IsNullOrEmpty(this.Value)) {
                return null;
            }

            return base.Export(doc, validAttrs);
        }
    }
}
