/*
 * Models the XMLTV channel and the small elements used in programme data as subclasses of
 * BaseXmltv_Super, each fixing its tag name and allowed attributes. Composite types (Channel,
 * Audio, RatingGeneric, Review) read the element's own text and attributes through the base
 * import. They then read child nodes or extra attributes into typed lists or properties. Their
 * Export asks the base for the bare element and appends children or attributes, with child
 * elements built in the same owner document. Children whose export returns null, such as an icon
 * without src or an empty display name, are skipped. Import and Export here hide the base methods
 * rather than override them, so the version called depends on the static type of the reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace FENRIREL.common.xmltv {
    /// <summary>
    /// A channel with an id attribute and ordered lists of display names, icons and URLs; the lists
    /// are created in Init and replaced on every Import.
    /// </summary>
    public class Channel : BaseXmltv_Super  {
        public string Id {
            get {
                return GetAttribute("id");
            }
            set {
                SetAttribute("id", value);
            }
        }

        public List<displayname> Displaynames {
            get {
                return _displaynames;
            }
        }

        public List<Icon> Icons {
            get {
                return _icons;
            }
        }

        public List<Url> Urls {
            get {
                return _urls;
            }
        }

        private List<displayname> _displaynames;
        private List<Icon> _icons;
        private List<Url> _urls;

        /// <summary>
        /// The id goes in through the attribute list so it passes the allowed-name check; a null
        /// displayname leaves the list empty.
        /// </summary>
        public Channel(string id, displayname displayname) : base("channel", new List<string>() { "id" }, null, new Dictionary<string, string>() { { "id", id } } ) {
            Init(displayname);
        }

        /// <summary>
        /// The base constructor has already read the id; Import here reads it again and then
        /// rebuilds the child lists.
        /// </summary>
        public Channel(XmlElement el) : base("channel", new List<string>() { "id" }, el) {
            Import(el);
        }

        /// <summary>
        /// Init runs after base.Import and before the child scan, so calling Import again discards
        /// earlier children instead of appending duplicates. The XPath names are relative, so only
        /// direct children of el are read, in document order.
        /// </summary>
        public void Import(XmlElement el) {
            base.Import(el);
            Init();
            if (el == null) {
                return;
            }

            SetAttribute("id", el.Attributes["id"].Value);
            XmlNodeList nodes = el.SelectNodes("display-name");
            foreach (XmlElement item in nodes) {
                _displaynames.Add(new displayname(item));
            }

            nodes = el.SelectNodes("icon");
            foreach (XmlElement item in nodes) {
                _icons.Add(new Icon(item));
            }

            nodes = el.SelectNodes("url");
            foreach (XmlElement item in nodes) {
                _urls.Add(new Url(item));
            }
        }

        /// <summary>
        /// Children are exported into ch.OwnerDocument because AppendChild rejects nodes from
        /// another document. The output order is display names, then icons, then URLs, whatever
        /// order they were added in.
        /// </summary>
        public XmlElement Export(XmlDocument iDoc = null) {
            XmlElement ch = base.Export(iDoc);
            if (ch != null) {
                foreach (displayname item in _displaynames) {
                    // This resolves to the non-empty export, so a display name without text is
                    // dropped.
                    XmlElement el = item.Export(ch.OwnerDocument);
                    if (el != null) {
                        ch.AppendChild(el);
                    }
                }

                foreach (Icon item in _icons) {
                    XmlElement el = item.Export(ch.OwnerDocument);
                    if (el != null) {
                        ch.AppendChild(el);
                    }
                }

                foreach (Url item in _urls) {
                    XmlElement el = item.Export(ch.OwnerDocument);
                    if (el != null) {
                        ch.AppendChild(el);
                    }
                }
            }

            return ch;
        }

        /// <summary>
        /// Exports into a fresh document and renders it indented by two spaces, instead of
        /// returning Value as the base does.
        /// </summary>
        public override string ToString() {
            return ToString(Export());
        }

        /// <summary>
        /// Duplicates are found by text only, so the same name in another language is not added;
        /// null is ignored.
        /// </summary>
        public void AddDisplayName(displayname displayname) {
            if (displayname != null && !_displaynames.Any(x => x.Value == displayname.Value)) {
                _displaynames.Add(displayname);
            }
        }

        /// <summary>
        /// Icons count as duplicates when their src attributes match, which includes two icons that
        /// both lack src.
        /// </summary>
        public void AddIcon(Icon icon) {
            if (!_icons.Any(x => x.GetAttribute("src") == icon.GetAttribute("src"))) {
                _icons.Add(icon);
            }
        }

        /// <summary>
        /// URLs are deduplicated by their text.
        /// </summary>
        public void AddUrl(Url url) {
            if (!_urls.Any(x => x.Value == url.Value)) {
                _urls.Add(url);
            }
        }

        private void Init(displayname display=null) {
            _displaynames = new List<displayname>();
            _icons = new List<Icon>();
            _urls = new List<Url>();
            
            AddDisplayName(display);
        }
    }

    /// <summary>
    /// Text element display-name with an optional lang attribute; skipped on export when its text
    /// is empty.
    /// </summary>
    public class displayname : BaseXmltv_ElementWithLang {
        public displayname(XmlElement el) : base("display-name", el) { }

        public displayname(string value = null, Dictionary<string, string> attrList = null) : base("display-name", value, attrList) { }
    }

    /// <summary>
    /// An icon carries no text; its content is the src, height and width attributes.
    /// </summary>
    public class Icon : BaseXmltv_Super  {
        public Icon(XmlElement el) : base("icon", new List<string>() { "src", "height", "width"}, el) {
            this.Value = null;
        }

        /// <summary>
        /// A non-null src argument wins over a src in attrList, and a null one is stored only when
        /// attrList lacks src. For attrList {src=a} and src=b the stored src is b; for {src=a} and
        /// null it stays a.
        /// </summary>
        public Icon(string src = null, Dictionary<string, string> attrList = null) : base("icon", new List<string>() { "src", "height", "width" }, null, attrList) {
            if (attrList != null && !attrList.ContainsKey("src")) {
                SetAttribute("src", src);
            } else if (src != null) {
                SetAttribute("src", src);
            }

            this.Value = null;
        }

        /// <summary>
        /// Value is cleared again so that text set after construction never reaches the output, and
        /// an icon without a usable src is not exported at all.
        /// </summary>
        public XmlElement Export(XmlDocument iDoc) {
            this.Value = null;
            string src = GetAttribute("src");
            if (src == null) {
                return null;
            }

            return base.Export(iDoc);
        }

        public static List<string> SupportedAttributes() {
            return new List<string>() { "src", "height", "width" };
        }
    }

    /// <summary>
    /// Text-only element with no allowed attributes, so attributes on the source element are
    /// dropped on import and none are written; Url, Value and Stereo below follow the same pattern.
    /// </summary>
    public class Present : BaseXmltv_Super {
        public Present(XmlElement el) : base("present", null, el) {
        }

        public Present(string value = null) : base("present", null, value, null) {
        }
    }

    public class Url : BaseXmltv_Super {
        public Url(XmlElement el) : base("url", null, el) {
        }

        public Url(string value = null) : base("url", null, value, null) {
        }
    }

    public class Value : BaseXmltv_Super {
        public Value(XmlElement el) : base("value", null, el) {
        }

        public Value(string value = null) : base("value", null, value, null) {
        }
    }

    public class Stereo :BaseXmltv_Super {
        public Stereo(XmlElement el) : base("stereo", null, el) {
        }

        public Stereo(string value = null) : base("stereo", null, value, null) {
        }
    }

    /// <summary>
    /// Audio wrapper whose content is its optional present and stereo children; it has no allowed
    /// attributes.
    /// </summary>
    public class Audio : BaseXmltv_Super {
        public Present Present { get; set; }
        public Stereo Stereo { get; set; }

        /// <summary>
        /// The base constructor gets no element, so all reading happens in Import after Init has
        /// cleared both children.
        /// </summary>
        public Audio(XmlElement el=null) : base("audio", null, null, null) {
            Init();
            Import(el);
        }

        /// <summary>
        /// Only the first present and the first stereo child are read; an absent child leaves its
        /// property unchanged.
        /// </summary>
        public void Import(XmlElement el) {
            base.Import(el);
            if (el == null) {
                return;
            }

            XmlElement xEl = (XmlElement)el.SelectSingleNode("present");
            if (xEl != null) {
                this.Present = new Present(xEl);
            }

            xEl = (XmlElement)el.SelectSingleNode("stereo");
            if (xEl != null) {
                this.Stereo = new Stereo(xEl);
            }
        }

        public XmlElement Export(XmlDocument iDoc) {
            // The two-argument base export with a null list writes no attributes.
            XmlElement el = Export(iDoc, null);
            int count = 0;
            if (el != null) {
                if (this.Present != null && !this.Present.IsEmpty()) {
                    XmlElement elP = this.Present.Export(el.OwnerDocument);
                    if (elP != null) {
                        el.AppendChild(elP);
                        count++;
                    }
                }
                
                if (this.Stereo != null && !this.Stereo.IsEmpty()) {
                    XmlElement elP = this.Stereo.Export(el.OwnerDocument);
                    if (elP != null) {
                        el.AppendChild(elP);
                        count++;
                    }
                }
            }

            // An audio element with neither child appended counts as empty and comes back as null,
            // so callers skip it.
            if (count == 0) {
                return null;
            }

            return el;
        }

        private void Init() {
            this.Present = null;
            this.Stereo = null;
        }
    }

    public class Category : BaseXmltv_ElementWithLang {
        public Category(XmlElement el) : base("category", el) {
        }

        /// <summary>
        /// A call with two strings binds to this overload and stores the second as lang.
        /// </summary>
        public Category(string value, string language) : base("category", value, new Dictionary<string, string>() { {"lang", language } }) {
        }

        public Category(string value = null, Dictionary<string, string> attrList = null) : base("category", value, attrList) {
        }
    }

    public class Country : BaseXmltv_ElementWithLang {
        public Country(XmlElement el) : base("country", el) {
        }

        public Country(string value, string language) : base("country", value, new Dictionary<string, string>() { { "lang", language } }) {
        }

        public Country(string value = null, Dictionary<string, string> attrList = null) : base("country", value, attrList) {
        }
    }

    public class Director : BaseXmltv_Super {
        public Director(XmlElement el = null) : base("director", null, el) {
            Import(el);
        }

        public Director(string value) : base("director", null, value) {
        }
    }

    public class Writer : BaseXmltv_Super {
        public Writer(XmlElement el = null) : base("writer", null, el) {
            Import(el);
        }

        public Writer(string value) : base("writer", null, value) {
        }
    }

    public class Keyword : BaseXmltv_ElementWithLang {
        public Keyword(XmlElement el) : base("keyword", el) {
        }

        public Keyword(string value, string language) : base("keyword", value, new Dictionary<string, string>() { { "lang", language } }) {
        }

        public Keyword(string value = null, Dictionary<string, string> attrList = null) : base("keyword", value, attrList) {
        }
    }

    public class Language : BaseXmltv_ElementWithLang {
        public Language(XmlElement el) : base("language", el) {
        }

        public Language(string value = null, Dictionary<string, string> attrList = null) : base("language", value, attrList) {
        }
    }

    public class LastChance : BaseXmltv_ElementWithLang {
        public LastChance(XmlElement el) : base("last-chance", el) {
        }

        public LastChance(string value = null, Dictionary<string, string> attrList = null) : base("last-chance", value, attrList) {
        }
    }

    public class Length : BaseXmltv_Super {
        public enum Units {
            seconds,
            minutes,
            hours
        }

        public Units units;

        /// <summary>
        /// Only the exact strings seconds, minutes and hours are accepted, and anything else
        /// throws. With no units attribute the field keeps its default, seconds.
        /// </summary>
        public Length(XmlElement el) : base("length", new List<string>() { "units" }, el) {
            if (Attributes != null && Attributes.ContainsKey("units") && Attributes.TryGetValue("units", out string val)) {
                switch (val) {
                    case "seconds":
                        this.units = Units.seconds;
                        return;
                    case "minutes":
                        this.units = Units.minutes;
                        return;
                    case "hours":
                        this.units = Units.hours;
                        return;
                    default:
                        throw new InvalidCastException($"Value of length attribute ({val}) is outside the permissible range (seconds, minutes, or hours) - {el.OuterXml}");
                }
            }
        }

        public Length(string value, Units units) : base("length", new List<string>() { "units" }, value) {
            this.units = units;
        }

        /// <summary>
        /// Empty lengths are not written. Any units attribute from the dictionary is then
        /// overwritten from the field, so Length("90", Units.minutes) gives a length element with
        /// units="minutes" and text 90.
        /// </summary>
        public XmlElement Export(XmlDocument iDoc) {
            if (string.IsNullOrEmpty(this.Value)) {
                return null;
            }

            XmlElement el = base.Export(iDoc);
            if (el != null) {
                string u = string.Empty;
                switch (units) {
                    case Units.seconds:
                        u = "seconds";
                        break;
                    case Units.minutes:
                        u = "minutes";
                        break;
                    case Units.hours:
                        u = "hours";
                        break;
                }

                el.SetAttribute("units", u);
            }

            return el;
        }

        public static List<string> SupportedAttributes() {
            return new List<string>() { "units" };
        }
    }

    /// <summary>
    /// A flag element: the parameterless constructor leaves Value null, and the base export still
    /// writes an empty new element.
    /// </summary>
    public class New : BaseXmltv_Super {
        public New(XmlElement el) : base("new", null, el) {
        }

        public New() : base("new", null) {
        }
    }

    public class OrigLanguage : BaseXmltv_ElementWithLang {
        public OrigLanguage(XmlElement el) : base("orig-language", el) {
        }

        public OrigLanguage(string value = null, Dictionary<string, string> attrList = null) : base("orig-language", value, attrList) {
        }
    }

    /// <summary>
    /// Rating-style element whose tag name comes from the caller, with a system attribute, a value
    /// child and any number of icon children.
    /// </summary>
    public class RatingGeneric : BaseXmltv_Super, IXmlElementRating {
        public string System {
            get {
                return GetAttribute("system");
            }

            set {
                SetAttribute("system", value);
            }
        }

        /// <summary>
        /// This Value hides the inherited string Value. Within this class it means the value child,
        /// while the element's own text stays in the base property.
        /// </summary>
        public Value Value { get; set; }
        public List<Icon> Icons { get; set; }

        /// <summary>
        /// Init must run before Import, which adds to Icons and may replace the value child created
        /// in Init.
        /// </summary>
        public RatingGeneric(string ratingType, XmlElement el) : base(ratingType, new List<string>() { "system" }) {
            Init();
            Import(el);
        }
        
        public RatingGeneric(string ratingType, string value, string system) : base(ratingType, new List<string>() { "system" }) {
            Init();
            this.Value.Value = value;
            this.System = system;
        }

        public RatingGeneric(string ratingType, string value = null, Dictionary<string, string> attrList = null) : base(ratingType, new List<string>() { "system" }, null, attrList) {
            Init();
            this.Value.Value = value;
        }

        /// <summary>
        /// base.Import reads the system attribute and only text-only content. A value child
        /// replaces the empty one from Init, and icons are appended to whatever the list already
        /// holds.
        /// </summary>
        public void Import(XmlElement el) {
            base.Import(el);
            if (el == null) {
                return;
            }

            XmlElement xEl = (XmlElement)el.SelectSingleNode("value");
            if (xEl != null) {
                this.Value = new Value(xEl);
            }

            XmlNodeList nodes = el.SelectNodes("icon");
            foreach (XmlElement item in nodes) {
                Icons.Add(new Icon(item));
            }
        }

        public XmlElement Export(XmlDocument iDoc = null) {
            // The element's own text comes from the inherited string Value. The value child goes
            // through the base export, which returns an element even when its text is empty, and
            // icons without src are skipped by Icon.Export.
            XmlElement el =  Export(iDoc, new List<string>() { "system" });
            if (this.Value != null) {
                XmlElement elV = this.Value.Export(el.OwnerDocument);
                if (elV != null) {
                    el.AppendChild(elV);
                }
            }

            if (Icons != null) {
                foreach (Icon item in Icons) {
                    XmlElement elI = item.Export(el.OwnerDocument);
                    if (elI != null) {
                        el.AppendChild(elI);
                    }
                }
            }

            return el;
        }

        public static List<string> SupportedAttributes() {
            return new List<string>() { "system" };
        }

        private void Init() {
            Icons = new List<Icon>();
            // The cast picks the string constructor; a bare null would match both Value
            // constructors and not compile.
            Value = new Value((string)null);
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            return Equals(obj as RatingGeneric);
        }

        public override int GetHashCode() {
            return GetHashCode(this);
        }

        /// <summary>
        /// Unlike the base comparison, this ignores the inherited string Value and compares the
        /// value child and the icons instead.
        /// </summary>
        public bool Equals(RatingGeneric p) {
            // If parameter is null, return false.
            if (p == null) {
                return false;
            }

            if (this.Name != p.Name) {
                return false;
            }

            if (this.Attributes != null && p.Attributes != null) {
                if (!this.Attributes.OrderBy(x => x.Key).SequenceEqual(p.Attributes.OrderBy(x => x.Key))) {
                    return false;
                }
            }
            else if (this.Attributes != null || p.Attributes != null) {
                return false;
            }

            if (this.Value != null && p.Value != null) {
                if (!this.Value.Equals(p.Value)) {
                    return false;
                }
            }
            else if (this.Value != null || p.Value != null) {
                return false;
            }

            if (this.Icons != null && p.Icons != null) {
                if (!this.Icons.Count.Equals(p.Icons.Count)) {
                    return false;
                }

                // Icons are compared regardless of order: counts must match and each icon must be
                // found in p's list through the overridden Equals.
                foreach (Icon item in this.Icons) {
                    if (!p.Icons.Contains(item)) {
                        return false;
                    }
                }
            }
            else if (this.Icons != null || p.Icons != null) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hashes the exported XML, so objects that serialise identically share a hash.
        /// </summary>
        public int GetHashCode(RatingGeneric obj) {
            return obj.Export(new XmlDocument()).OuterXml.GetHashCode();
        }
    }

    /// <summary>
    /// A review whose lang attribute is handled by the base class; type, source and reviewer live
    /// in separate properties outside the Attributes dictionary.
    /// </summary>
    public class Review : BaseXmltv_ElementWithLang {
        public string Type { get; set; }
        public string Source { get; set; }
        public string Reviewer { get; set; }

        /// <summary>
        /// The base constructor reads the text and lang, then Init clears the extra properties and
        /// Import fills them, so this order must be kept.
        /// </summary>
        public Review(XmlElement el) : base("review", el) {
            Init();
            Import(el);
        }

        public Review(string value, string language) : base("review", value, new Dictionary<string, string>() { { "lang", language } }) {
            Init();
        }

        public Review(string value = null, Dictionary<string, string> attrList = null) : base("review", value, attrList) {
            Init();
        }

        /// <summary>
        /// Reads only the three extra attributes; text and lang are not refreshed, since this hides
        /// the base Import without calling it.
        /// </summary>
        public void Import(XmlElement el) {
            if (el == null) {
                return;
            }

            if (el.HasAttribute("type")) {
                this.Type = el.Attributes["type"].Value;
            }

            if (el.HasAttribute("source")) {
                this.Source = el.Attributes["source"].Value;
            }

            if (el.HasAttribute("reviewer")) {
                this.Reviewer = el.Attributes["reviewer"].Value;
            }
        }

        /// <summary>
        /// The extra attributes are appended after lang, and only when they are not blank.
        /// </summary>
        public XmlElement Export(XmlDocument iDoc) {
            XmlElement el = base.Export(iDoc);
            if (!string.IsNullOrWhiteSpace(this.Type)) {
                XmlAttribute attr = el.OwnerDocument.CreateAttribute("type");
                attr.InnerText = this.Type;
                el.Attributes.Append(attr);
            }

            if (!string.IsNullOrWhiteSpace(this.Source)) {
                XmlAttribute attr = el.OwnerDocument.CreateAttribute("source");
                attr.InnerText = this.Source;
                el.Attributes.Append(attr);
            }

            if (!string.IsNullOrWhiteSpace(this.Reviewer)) {
                XmlAttribute attr = el.OwnerDocument.CreateAttribute("reviewer");
                attr.InnerText = this.Reviewer;
                el.Attributes.Append(attr);
            }

            return el;
        }

        private void Init() {
            Type = null;
            Source = null;
            Reviewer = null;
        }
    }

    public class Premiere : BaseXmltv_ElementWithLang {
        public Premiere(XmlElement el) : base("premiere", el) {
        }

        public Premiere(string value = null, Dictionary<string, string> attrList = null) : base("premiere", value, attrList) {
        }
    }
}
