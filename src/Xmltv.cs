/*
 * Models XMLTV programme credits as objects that are read from XML elements and written back out
 * as XML. Each credit subclass fixes one element name: Import reads that element's text, and
 * Export writes a single element back, or null when the name is blank. The credits class sorts a
 * credits element's direct children into one list per role, and its Export rebuilds a credits
 * element in a fixed role order. The base class keeps the element it was given and, unless a
 * subclass overrides Export, writes back a deep copy of it. Whenever Export gets a null document,
 * it creates its own XmlDocument.
 */
using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv {
	public abstract class BaseXmltv_Element {
		public BaseXmltv_Element() { }

		protected BaseXmltv_Element(XmlElement el) {
			this._Element = el;
		}

		private XmlElement _Element = null;
		private string _Name = null;

		/// <summary>
		/// ImportNode with deep set to true copies the stored element and all its descendants into
		/// the ownership of doc, so the result can be appended there; the stored element itself is
		/// not changed.
		/// </summary>
		public virtual XmlElement Export(XmlDocument doc) {
			if (doc == null) {
				doc = new XmlDocument();
			}
			return (XmlElement)doc.ImportNode(_Element, true);
		}

		/// <summary>
		/// Only replaces the stored element. Reading values from it is left to the overrides, which
		/// call this first.
		/// </summary>
		public virtual void Import(XmlElement el) {
			this._Element = el;
		}
	}
	/// <summary>
	/// Wraps a raw date string as given; ToString maps both null and an empty value to an empty
	/// string.
	/// </summary>
	public class xmltvDateTime {
		public xmltvDateTime(string value = null) {
			this._Value = value;
		}

		private string _Format = null;
		private string _Value = null;

		public override string ToString() {
			if (string.IsNullOrEmpty(_Value)) {
				return "";
			}
			return _Value;
		}

		public void setFormat(string format) {
			this._Format = format;
		}
	}
	public class credit : BaseXmltv_Element {
		/// <summary>
		/// The base constructor stores el before this body runs, and _type is set before Import.
		/// Because Import is virtual, an override such as actor's also runs here, before the
		/// subclass constructor body.
		/// </summary>
		public credit(string type, XmlElement el = null) : base(el) {
			this._type = type;
			if (el == null) {
				return;
			}
			this.Import(el);
		}

		/// <summary>
		/// Builds a credit with no source element, so the stored element stays null and Export
		/// depends on name alone.
		/// </summary>
		public credit(string type, string name) {
			this._type = type;
			this.name = name;
		}

		private string _type = "unknown";
		public string name { get; set; }

		/// <summary>
		/// The name is taken only when the element's name equals _type. An element with another
		/// name leaves name unchanged: for example, a writer element passed to a director credit
		/// keeps the old name.
		/// </summary>
		public override void Import(XmlElement el) {
			base.Import(el);
			if (el == null) {
				return;
			}
			if (el.Name == this._type) {
				this.name = el.InnerText;
			}
		}

		/// <summary>
		/// Writes the credit as an element named after _type, with name as its text. A null, empty
		/// or whitespace-only name yields null, which credits.Export skips. Example: a director
		/// named Ann becomes a director element with the text Ann.
		/// </summary>
		public override XmlElement Export(XmlDocument doc) {
			XmlElement n = null;
			if (!string.IsNullOrWhiteSpace(this.name)) {
				if (doc == null) {
					doc = new XmlDocument();
				}
				n = doc.CreateElement(this._type);
				n.InnerText = this.name;
			}
			return n;
		}
	}
	public class adapter : credit {
		public adapter(XmlElement el = null) : base("adapter", el) {
			this.Import(el);
		}

		public adapter(string name) : base("adapter", name) { }
	}
	public class commentator : credit {
		public commentator(XmlElement el = null) : base("commentator", el) { }

		public commentator(string name) : base("commentator", name) { }
	}
	public class composer : credit {
		public composer(XmlElement el = null) : base("composer", el) {
			this.Import(el);
		}

		public composer(string name) : base("composer", name) { }
	}
	/// <summary>
	/// With a null element this returns early, leaving name and role unset.
	/// </summary>
	public class actor : credit {
		public actor(XmlElement el = null) : base("actor", el) {
			if (el == null) {
				return;
			}
			this.Import(el);
		}

		public actor(string name, string role) : base("actor", name) {
			this.name = name;
			this.role = role;
		}
		public string role { get; set; }

		/// <summary>
		/// GetAttribute returns an empty string when role is absent, so after a non-null import
		/// role is never null, and Export then leaves the attribute out.
		/// </summary>
		public override void Import(XmlElement el) {
			base.Import(el);
			if (el == null) {
				return;
			}
			this.role = el.GetAttribute("role");
		}

		/// <summary>
		/// The base call only decides whether anything is written, giving null for a blank name.
		/// Its element is then replaced by a new one named after the runtime class and created in
		/// the same document. Example: name Ann and role Host give an actor element with
		/// role="Host" and the text Ann.
		/// </summary>
		public override XmlElement Export(XmlDocument doc) {
			XmlElement n = base.Export(doc);
			if (n != null) {
				n = n.OwnerDocument.CreateElement(this.GetType().Name);
				n.InnerText = this.name;
				if (!string.IsNullOrWhiteSpace(this.role)) {
					n.SetAttribute("role", this.role);
				}
			}
			return n;
		}
	}
	public class credits : BaseXmltv_Element {
		/// <summary>
		/// All ten lists are created before Import, because Import only appends to them.
		/// </summary>
		public credits(XmlElement el = null) {
			this.directors = new List<director>();
			this.actors = new List<actor>();
			this.writers = new List<writer>();
			this.adapters = new List<adapter>();
			this.producers = new List<producer>();
			this.composers = new List<composer>();
			this.editors = new List<editor>();
			this.presenters = new List<presenter>();
			this.commentators = new List<commentator>();
			this.guests = new List<guest>();
			if (el == null) {
				return;
			}
			this.Import(el);
		}
		public List<director> directors { get; set; }
		public List<actor> actors { get; set; }
		public List<writer> writers { get; set; }
		public List<adapter> adapters { get; set; }
		public List<producer> producers { get; set; }
		public List<composer> composers { get; set; }
		public List<editor> editors { get; set; }
		public List<presenter> presenters { get; set; }
		public List<commentator> commentators { get; set; }
		public List<guest> guests { get; set; }

		/// <summary>
		/// SelectNodes with a bare element name matches only the direct children of el, so nested
		/// elements are not read. Each call appends to the existing lists without clearing them, so
		/// importing twice duplicates every entry.
		/// </summary>
		public override void Import(XmlElement el) {
			base.Import(el);
			if (el == null) {
				return;
			}

			XmlNodeList n = el.SelectNodes("director");
			foreach (XmlElement directorTag in n) {
				this.directors.Add(new director(directorTag));
			}
			n = el.SelectNodes("actor");
			foreach (XmlElement actorTag in n) {
				this.actors.Add(new actor(actorTag));
			}
			n = el.SelectNodes("writer");
			foreach (XmlElement writerTag in n) {
				this.writers.Add(new writer(writerTag));
			}
			n = el.SelectNodes("adapter");
			foreach (XmlElement adapterTag in n) {
				this.adapters.Add(new adapter(adapterTag));
			}
			n = el.SelectNodes("producer");
			foreach (XmlElement producerTag in n) {
				this.producers.Add(new producer(producerTag));
			}
			n = el.SelectNodes("composer");
			foreach (XmlElement composerTag in n) {
				this.composers.Add(new composer(composerTag));
			}
			n = el.SelectNodes("editor");
			foreach (XmlElement editorTag in n) {
				this.editors.Add(new editor(editorTag));
			}
			n = el.SelectNodes("presenter");
			foreach (XmlElement presenterTag in n) {
				this.presenters.Add(new presenter(presenterTag));
			}
			n = el.SelectNodes("commentator");
			foreach (XmlElement commentatorTag in n) {
				this.commentators.Add(new commentator(commentatorTag));
			}
			n = el.SelectNodes("guest");
			foreach (XmlElement guestTag in n) {
				this.guests.Add(new guest(guestTag));
			}
		}

		/// <summary>
		/// A credits element is always returned, and it is empty when no credit produces an
		/// element.
		/// </summary>
		public override XmlElement Export(XmlDocument doc) {
			XmlElement n = null;
			if (doc == null) {
				doc = new XmlDocument();
			}
			// Every role is written, grouped in the order director, actor, writer, adapter,
			// producer, composer, editor, presenter, commentator, guest. A credit whose Export
			// returns null is skipped.
			n = doc.CreateElement("credits");
			foreach (director directorTag in this.directors) {
				XmlElement x = directorTag.Export(doc);
				if (x != null) n.AppendChild(x);
			}
			foreach (actor actorTag in this.actors) {
				XmlElement x = actorTag.Export(doc);
				if (x != null) n.AppendChild(x);
			}
			foreach (writer writerTag in this.writers) {
				XmlElement x = writerTag.Export(doc);
				if (x != null) n.AppendChild(x);
			}
			foreach (adapter adapterTag in this.adapters) {
				XmlElement x = adapterTag.Export(doc);
				if (x != null) n.AppendChild(x);
			}
			foreach (producer producerTag in this.producers) {
				XmlElement x = producerTag.Export(doc);
				if (x != null) n.AppendChild(x);
			}
			foreach (composer composerTag in this.composers) {
				XmlElement x = composerTag.Export(doc);
				if (x != null) n.AppendChild(x);
			}
			foreach (editor editorTag in this.editors) {
				XmlElement x = editorTag.Export(doc);
				if (x != null) n.AppendChild(x);
			}
			foreach (presenter presenterTag in this.presenters) {
				XmlElement x = presenterTag.Export(doc);
				if (x != null) n.AppendChild(x);
			}
			foreach (commentator commentatorTag in this.commentators) {
				XmlElement x = commentatorTag.Export(doc);
				if (x != null) n.AppendChild(x);
			}
			foreach (guest guestTag in this.guests) {
				XmlElement x = guestTag.Export(doc);
				if (x != null) n.AppendChild(x);
			}
			return n;
		}
	}
	public class director : credit {
		public director(XmlElement el = null) : base("director", el) {
			this.Import(el);
		}

		public director(string name) : base("director", name) { }
	}
	public class writer : credit {
		public writer(XmlElement el = null) : base("writer", el) {
			this.Import(el);
		}

		public writer(string name) : base("writer", name) { }
	}
	/// <summary>
	/// Overrides nothing, so Export returns a deep copy of the source element.
	/// </summary>
	public class desc : BaseXmltv_Element {
		public desc(XmlElement source) : base(source) { }
	}
	public class editor : credit {
		public editor(XmlElement el = null) : base("editor", el) {
			this.Import(el);
		}

		public editor(string name) : base("editor", name) { }
	}
}
