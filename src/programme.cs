/*
 * Reads one programme element's attributes and its desc, episode-num and credits children into
 * properties, and writes them back out as a new element. Import resets the lists and credits
 * before reading, so the parameterless constructor yields an empty programme with usable lists.
 * Export skips optional attributes that are empty, and writes descs first, then credits, then
 * episode numbers, whatever their order in the source.
 */
using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv
{
    public class programme : BaseXmltv_Element
    {
        public xmltvDateTime start { get; set; }
        public xmltvDateTime stop{ get; set; }
        public string pdc_start { get; set; }
        public string vps_start { get; set; }
        public string showview { get; set; }
        public string videoplus { get; set; }
        public string channel { get; set; }
        public string clumpidx { get; set; }

        public List<desc> descs;
        public List<episodenum> episodenums;
        public credits credits;

        public programme() { Import(null); }

        public programme(XmlElement source) : base(source) { Import(source);}

        /// <summary>
        /// Lists and credits are reset before the null check so a programme with no source still
        /// exports without null lists, and keeps no credits from an earlier import.
        /// </summary>
        public override void Import(XmlElement source)
        {
            base.Import(source);

            descs = new List<desc>();
            episodenums = new List<episodenum>();
            credits = null;

            if (source == null) return;

            // start and channel are required: the attribute indexer returns null for a missing
            // attribute, and reading Value on that null throws, whereas the other attributes fall
            // back to an empty string.
            this.start = new xmltvDateTime(source.Attributes["start"].Value);
            this.stop = new xmltvDateTime(source.GetAttribute("stop"));
            this.pdc_start = source.GetAttribute("pdc_start");
            this.vps_start = source.GetAttribute("vps_start");
            this.showview = source.GetAttribute("showview");
            this.videoplus  = source.GetAttribute("videoplus");

            this.channel = source.Attributes["channel"].Value;
            this.clumpidx = source.GetAttribute("clumpidx");
            
            //attributes with default are better to use GetAttribute that would return empty string instead of throwing error.
            

            XmlNodeList nodes;

            nodes = source.SelectNodes("desc");
            foreach (XmlElement node in nodes)
                descs.Add(new desc(node));

            nodes = source.SelectNodes("episode-num");
            foreach (XmlElement node in nodes)
                episodenums.Add(new episodenum(node));

            // If a source has several credits elements, each one replaces the last, so only the
            // final one is kept.
            nodes = source.SelectNodes("credits");
            foreach (XmlElement node in nodes)
                credits = new credits(node);

        }

        public override XmlElement Export(XmlDocument doc)
        {
            // The element is created by the caller's document, so the caller can append it there.
            XmlElement node=doc.CreateElement("programme");

            // Export expects start to have been read from a source; on a programme from the
            // parameterless constructor it is still null.
            node.SetAttribute("start", start.ToString());
            if (!string.IsNullOrEmpty(stop.ToString())) node.SetAttribute("stop", stop.ToString());
            if (!string.IsNullOrEmpty(pdc_start)) node.SetAttribute("pdc_start", pdc_start);
            if (!string.IsNullOrEmpty(vps_start)) node.SetAttribute("vps_start", vps_start);
            if (!string.IsNullOrEmpty(showview)) node.SetAttribute("showview", showview);
            if (!string.IsNullOrEmpty(videoplus)) node.SetAttribute("videoplus", videoplus);

            node.SetAttribute("channel", channel);
            if (!string.IsNullOrEmpty(clumpidx)) node.SetAttribute("clumpidx", clumpidx);

            // Children are written in a fixed order, for example two descs and one credits element
            // always give desc, desc, credits.
            foreach (desc desc in descs)
                node.AppendChild(desc.Export(doc));
            if (credits != null) node.AppendChild(credits.Export(doc));
            foreach (episodenum en in episodenums)
                node.AppendChild(en.Export(doc));
            
            return node;
        }

    }

}
