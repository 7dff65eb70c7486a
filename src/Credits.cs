/*
 * Holds the people credited for a programme in ten role lists and converts them between XML and
 * objects. The constructor creates the empty lists and, when given an element, fills them through
 * Import, which selects each role's child nodes and wraps each one in its role type. Export writes
 * the base element, removes duplicates with MakeDistinct, then appends each role's exported
 * children in a fixed role order. The lists are public and settable, so callers can change them
 * between import and export.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace FENRIREL.common.xmltv
{
    /// <summary>
    /// Person involved in the production of a programme's content.
    /// </summary>
    public class Credits : BaseXmltv_Super
    {
        /// <summary>
        /// Director
        /// </summary>
        public List<Director> Directors { get; set; }
        /// <summary>
        /// Actor
        /// </summary>
        public List<Actor> Actors { get; set; }
        /// <summary>
        /// Writer
        /// </summary>
        public List<Writer> Writers { get; set; }
        /// <summary>
        /// Adapter
        /// </summary>
        /// This is 'adapter' in the sense of 'dramatisation is by'.
        public List<Adapter> Adapters { get; set; }
        /// <summary>
        /// Producer
        /// </summary>
        public List<Producer> Producers { get; set; }
        /// <summary>
        /// Music Composer
        /// </summary>
        public List<Composer> Composers { get; set; }
        /// <summary>
        /// Editor
        /// </summary>
        public List<Editor> Editors { get; set; }
        /// <summary>
        /// Presenter
        /// </summary>
        public List<Presenter> Presenters { get; set; }
        /// <summary>
        /// Commentator
        /// </summary>
        public List<Commentator> Commentators { get; set; }
        /// <summary>
        /// Guest
        /// </summary>
        /// Guest appearing in a talkshow or game show.
        public List<Guest> Guests { get; set; }

        /// <summary>
        /// Total number of entries across all ten role lists; repeated entries are still counted
        /// until MakeDistinct or Export has run.
        /// </summary>
        public int Count
        {
            get { return Directors.Count + Actors.Count + Writers.Count + Adapters.Count + Producers.Count + Composers.Count + Editors.Count + Presenters.Count + Commentators.Count + Guests.Count; }
        }

        /// <summary>
        /// Every list is created before importing because Import only appends to them; with no
        /// element the object stays empty and Count is 0.
        /// </summary>
        public Credits(XmlElement el = null) : base(rs.credits(), null, (string)null, null)
        {
            Directors = new List<Director>();
            Actors = new List<Actor>();
            Writers = new List<Writer>();
            Adapters = new List<Adapter>();
            Producers = new List<Producer>();
            Composers = new List<Composer>();
            Editors = new List<Editor>();
            Presenters = new List<Presenter>();
            Commentators = new List<Commentator>();
            Guests = new List<Guest>();
            if (el == null)
                return;
            Import(el);
        }

        /// <summary>
        /// Appends rather than replaces, so importing the same element twice doubles each list
        /// until duplicates are removed. Base data is imported first, and a null element then
        /// returns before any nodes are selected.
        /// </summary>
        public void Import(XmlElement el)
        {
            base.Import(el);
            if (el == null) return;
            // Each role is read from the child nodes matched by its own selection expression, so
            // entries keep their document order only within that role.
            foreach (XmlElement it in el.SelectNodes(rs.director()))
            {
                Directors.Add(new Director(it));
            }
            foreach (XmlElement it in el.SelectNodes(rs.actor()))
            {
                Actors.Add(new Actor(it));
            }
            foreach (XmlElement it in el.SelectNodes(rs.writer()))
            {
                Writers.Add(new Writer(it));
            }
            foreach (XmlElement it in el.SelectNodes(rs.adapter()))
            {
                Adapters.Add(new Adapter(it));
            }
            foreach (XmlElement it in el.SelectNodes(rs.producer()))
            {
                Producers.Add(new Producer(it));
            }
            foreach (XmlElement it in el.SelectNodes(rs.composer()))
            {
                Composers.Add(new Composer(it));
            }
            foreach (XmlElement it in el.SelectNodes(rs.editor()))
            {
                Editors.Add(new Editor(it));
            }
            foreach (XmlElement it in el.SelectNodes(rs.presenter()))
            {
                Presenters.Add(new Presenter(it));
            }
            foreach (XmlElement it in el.SelectNodes(rs.commentator()))
            {
                Commentators.Add(new Commentator(it));
            }
            foreach (XmlElement it in el.SelectNodes(rs.guest()))
            {
                Guests.Add(new Guest(it));
            }
        }

        /// <summary>
        /// Declared with new, so a call made through a base-class reference runs only the base
        /// export and leaves out these children.
        /// </summary>
        public new XmlElement Export(XmlDocument iDoc)
        {
            XmlElement el = base.Export(iDoc);
            // Deduplicating here replaces every list with a new instance, so list references a
            // caller held before exporting no longer track this object.
            MakeDistinct();
            // Children are written grouped by role in this order, directors through guests,
            // whatever their order in the imported element; for example, an actor read before a
            // director is written after it.
            foreach (var it in Directors)
            {
                XmlElement x = it.Export(el.OwnerDocument);
                // A child whose export returns null is skipped rather than appended.
                if (x != null) el.AppendChild(x);
            }
            foreach (var it in Actors)
            {
                XmlElement x = it.Export(el.OwnerDocument);
                if (x != null) el.AppendChild(x);
            }
            foreach (var it in Writers)
            {
                XmlElement x = it.Export(el.OwnerDocument);
                if (x != null) el.AppendChild(x);
            }
            foreach (var it in Adapters)
            {
                XmlElement x = it.Export(el.OwnerDocument);
                if (x != null) el.AppendChild(x);
            }
            foreach (var it in Producers)
            {
                XmlElement x = it.Export(el.OwnerDocument);
                if (x != null) el.AppendChild(x);
            }
            foreach (var it in Composers)
            {
                XmlElement x = it.Export(el.OwnerDocument);
                if (x != null) el.AppendChild(x);
            }
            foreach (var it in Editors)
            {
                XmlElement x = it.Export(el.OwnerDocument);
                if (x != null) el.AppendChild(x);
            }
            foreach (var it in Presenters)
            {
                XmlElement x = it.Export(el.OwnerDocument);
                if (x != null) el.AppendChild(x);
            }
            foreach (var it in Commentators)
            {
                XmlElement x = it.Export(el.OwnerDocument);
                if (x != null) el.AppendChild(x);
            }
            foreach (var it in Guests)
            {
                XmlElement x = it.Export(el.OwnerDocument);
                if (x != null) el.AppendChild(x);
            }
            return el;
        }

        /// <summary>
        /// Removes repeated entries from each role list using each type's default equality comparer
        /// and keeps the first occurrence in order. Under reference equality, only the same object
        /// added more than once is removed.
        /// </summary>
        public void MakeDistinct()
        {
            Directors = Directors.Distinct().ToList();
            Actors = Actors.Distinct().ToList();
            Writers = Writers.Distinct().ToList();
            Adapters = Adapters.Distinct().ToList();
            Producers = Producers.Distinct().ToList();
            Composers = Composers.Distinct().ToList();
            Editors = Editors.Distinct().ToList();
            Presenters = Presenters.Distinct().ToList();
            Commentators = Commentators.Distinct().ToList();
            Guests = Guests.Distinct().ToList();
        }
    }
}
