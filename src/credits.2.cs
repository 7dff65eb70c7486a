using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv
{
    /// <summary>
    /// Holds the cast and crew of one programme, one list per role, read from and written back as a
    /// credits element.
    /// </summary>
    public class credits
    {
        public List<producer> producers { get; set; }
        public List<presenter> presenters { get; set; }
        public List<director> directors{ get; set; }
        public List<actor> actors { get; set; }
        public List<guest> guests { get; set; }

        public credits()
        {
            Import(null);
        }

        public credits(XmlElement source)
        {
            Import(source);
        }

        /// <summary>
        /// Lists are created before the null check so a credits built without a source still has
        /// empty, usable lists.
        /// </summary>
        private void Import(XmlElement source)
        {
            producers = new List<producer>();
            presenters = new List<presenter>();
            directors = new List<director>();
            actors = new List<actor>();
            guests = new List<guest>();

            if (source == null) return;

            XmlNodeList nodes;

            // Paths are relative, so only direct children of the credits element are read; nested
            // matches elsewhere are ignored.
            nodes = source.SelectNodes("producer");
            foreach (XmlElement node in nodes)
                producers.Add(new producer(node));

            nodes = source.SelectNodes("presenter");
            foreach (XmlElement node in nodes)
                presenters.Add(new presenter(node));

            nodes = source.SelectNodes("director");
            foreach (XmlElement node in nodes)
                directors.Add(new director(node));

            nodes = source.SelectNodes("actor");
            foreach (XmlElement node in nodes)
                actors.Add(new actor(node));

            nodes = source.SelectNodes("guest");
            foreach (XmlElement node in nodes)
                guests.Add(new guest(node));

        }

        /// <summary>
        /// Children are written grouped by role in this fixed order, so mixed input order is not
        /// kept on a round trip.
        /// </summary>
        public XmlElement Export(XmlDocument doc)
        {
            XmlElement node = doc.CreateElement("credits");
            foreach (producer o in producers)
                node.AppendChild(o.Export(doc));
            foreach (presenter o in presenters)
                node.AppendChild(o.Export(doc));
            foreach (director o in directors)
                node.AppendChild(o.Export(doc));
            foreach (actor o in actors)
                node.AppendChild(o.Export(doc));
            foreach (guest o in guests)
                node.AppendChild(o.Export(doc));

            return node;
        }

    }
}
