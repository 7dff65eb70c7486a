/*
 * Holds one XMLTV element as a name, a text value and an attribute dictionary filtered against a
 * per-type list of allowed names, and converts it to and from XmlElement. Either constructor fixes
 * the name and the allowed list; the XmlElement one fills Value and attributes through Import, the
 * other takes them directly through SetAttribute. Export builds a new element in the given or a
 * fresh document, writing only allowed, non-blank attributes. Equality and hashing both use name,
 * value and attributes sorted by key, so attribute insertion order does not matter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace FENRIREL.common.xmltv {
    public abstract class BaseXmltv_Super : IXmlElementBase, IEquatable<BaseXmltv_Super> {
        public string Name {
            get {
                return _name;
            }
        }

        /// <summary>
        /// The setter swaps the whole dictionary, which bypasses the allowed-name filter of
        /// SetAttribute; Equals and hashing accept a null dictionary.
        /// </summary>
        public Dictionary<string, string> Attributes {
            get {
                return _attrs;
            }
            set {
                _attrs = value;
            }
        }

        public string Value { get; set; }

        private string _name;
        private Dictionary<string, string> _attrs;
        /// <summary>
        /// Names allowed as attributes; null means the element takes none, so SetAttribute and
        /// Import drop every attribute.
        /// </summary>
        private List<string> _attrsValid;

        protected BaseXmltv_Super(string name, List<string> validAttrs, XmlElement el) {
            _attrsValid = validAttrs;
            _attrs = new Dictionary<string, string>();
            _name = name;
            Import(el, validAttrs);
        }

        protected BaseXmltv_Super(string name, List<string> validAttrs, string value = null, Dictionary<string, string> attrList = null) {
            _attrsValid = validAttrs;
            _attrs = new Dictionary<string, string>();
            _name = name;
            this.Value = value;
            if (attrList != null) {
                foreach (KeyValuePair<string, string> item in attrList) {
                    SetAttribute(item.Key, item.Value);
                }
            }
        }

        public XmlElement Export(XmlDocument doc = null) {
            return Export(doc, _attrsValid);
        }

        /// <summary>
        /// Attributes are written in the order of validAttrs, not insertion order, and a present
        /// but blank one is left out. The element is created in doc but not attached, so callers
        /// append it; with doc null a new XmlDocument owns it.
        /// </summary>
        public XmlElement Export(XmlDocument doc, List<string> validAttrs) {
            if (string.IsNullOrEmpty(Name)) {
                return null;
            }

            if (doc == null) {
                doc = new XmlDocument();
            }

            XmlElement el = doc.CreateElement(Name);
            if (el != null) {
                if (!string.IsNullOrEmpty(this.Value)) {
                    el.InnerText = this.Value;
                }

                if (validAttrs != null) {
                    foreach (string item in validAttrs) {
                        if ( Attributes.ContainsKey(item)) {
                            string val = Attributes[item];
                            if (!string.IsNullOrWhiteSpace(val)) {
                                XmlAttribute attr = doc.CreateAttribute(item);
                                attr.InnerText = val;
                                el.Attributes.Append(attr);
                            }
                        }
                    }
                }
            }

            return el;
        }

        public void Import(XmlElement el) {
            Import(el, _attrsValid);
        }

        public override string ToString() {
            return this.Value;
        }

        /// <summary>
        /// The writer is disposed before the StringWriter is read so that its buffered output is
        /// flushed; indentation is two spaces.
        /// </summary>
        public static string ToString(XmlElement el) {
            using (StringWriter sw = new StringWriter()) {
                using (XmlTextWriter xw = new XmlTextWriter(sw)) {
                    xw.Formatting = Formatting.Indented;
                    xw.Indentation = 2;
                    el.WriteTo(xw);
                }
                return sw.ToString();
            }
        }

        /// <summary>
        /// The element is read only when its tag equals this object's name; otherwise nothing
        /// changes. Value is taken only when the content has no child markup, so a parent such as a
        /// channel keeps its Value. Existing attributes are overwritten, not cleared, so keys
        /// absent from el survive.
        /// </summary>
        private void Import(XmlElement el, List<string> validAttrs) {
            if (el != null && el.Name.Equals(_name)) {
                if (!el.InnerXml.Contains('<')) {
                    this.Value = el.InnerText;
                }

                foreach (XmlAttribute item in el.Attributes) {
                    if (validAttrs != null) {
                        if (validAttrs.Contains(item.Name)) {
                            if (Attributes.ContainsKey(item.Name)) {
                                Attributes[item.Name] = item.Value;
                            } else { Attributes.Add(item.Name, item.Value); }
                        }
                    }
                }
            }
        }

        public bool IsEmpty() {
            return string.IsNullOrEmpty(this.Value);
        }

        /// <summary>
        /// Names not in the allowed list are silently ignored; Remove then Add replaces an existing
        /// key instead of throwing on a duplicate.
        /// </summary>
        public void SetAttribute(string name, string value) {
            if (_attrsValid != null && _attrsValid.Contains(name)) {
                Attributes.Remove(name);
                Attributes.Add(name, value);
            }
        }

        /// <summary>
        /// An empty string is reported as null, so an attribute set to "" reads like a missing one.
        /// </summary>
        public string GetAttribute(string name) {
            if (!Attributes.ContainsKey(name)) { return null; }
            if (Attributes[name] == string.Empty) {
                return null;
            }

            return Attributes[name];
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            return Equals(obj as BaseXmltv_Super);
        }

        public override int GetHashCode() {
            return GetHashCode(this);
        }

        public bool Equals(BaseXmltv_Super p) {
            // If parameter is null, return false.
            if (p == null) {
                return false;
            }

            if (this.Name != p.Name) {
                return false;
            }

            if (this.Value != p.Value) {
                return false;
            }

            if (this.Attributes != null && p.Attributes != null) {
                // Sorting by key makes {a=1, b=2} equal to {b=2, a=1}; keys and values must still
                // match exactly.
                return this.Attributes.OrderBy(x => x.Key).SequenceEqual(p.Attributes.OrderBy(x => x.Key));
            }
            else if (this.Attributes != null || p.Attributes != null) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the string with the attributes sorted by key, as Equals compares them.
        /// </summary>
        public int GetHashCode(BaseXmltv_Super obj) {
            if (obj == null) {
                return 0;
            }

            // For name "icon", no value and src=x the string becomes
            // Name=iconAttributes=Key=srcValue=x, so objects equal under Equals give the same
            // hash.
            string data = string.Empty;
            if (obj.Name != null) {
                data += $"Name={obj.Name}";
            }

            if (obj.Value != null) {
                data += $"Value={obj.Value}";
            }

            if (obj.Attributes != null) {
                data += "Attributes=";
                foreach (var item in obj.Attributes.OrderBy(x => x.Key)) {
                    data += $"Key={item.Key}Value={item.Value}";
                }
            }

            return data.GetHashCode();
        }
    }
}
