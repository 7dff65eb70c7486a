using System;
using System.Xml;
using FENRIREL.common.xmltv;

namespace FENRIREL.common.xmltv.example
{
    /// <summary>
    /// Reads the XMLTV file named on the command line, prints it back, then its channels and its
    /// episode numbers in the xmltv_ns and onscreen notations.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            tv guide = new tv(args[0]);
            Console.WriteLine(guide.ToString());

            XmlDocument doc = new XmlDocument();
            doc.Load(args[0]);
            foreach (XmlElement el in doc.SelectNodes("/tv/channel"))
            {
                Console.WriteLine(new Channel(el).ToString());
            }

            foreach (XmlElement el in doc.SelectNodes("/tv/programme/episode-num"))
            {
                EpisodeNum num = new EpisodeNum(el);
                Console.WriteLine("{0} -> xmltv_ns: {1}, onscreen: {2}", el.InnerText, num.ToString(EpisodeNum.Xmltv_ns), num.ToString(EpisodeNum.Onscreen));
            }
        }
    }
}
