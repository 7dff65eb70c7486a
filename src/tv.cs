/*
 * Loads an XMLTV file into a list of programme objects and rebuilds a document from them on
 * demand. The constructor creates the list before calling Import, because Import appends to it.
 * Export builds a tv root carrying only the non-empty header properties, plus one programme
 * element for each loaded programme, and ToString indents that output. The header properties are
 * never read from the file, so they appear in the output only when a caller sets them.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace FENRIREL.common.xmltv
{
    public class tv
    {
        public string date { get; set; }
        public string source_info_url { get; set; }
        public string source_info_name { get; set; }
        public string source_data_url { get; set; }
        public string generator_info_name { get; set; }
        public string generator_info_url { get; set; }


        string _Path;
        XmlDocument _XmlDoc;
        List<programme> _LstProgrammes;

        public tv(string path)
        {
            _LstProgrammes = new List<programme>();
            _Path = path;

            Import(path);

        }

        public override string ToString()
        {
            XmlDocument doc = Export();
            StringBuilder sb = new StringBuilder();

            // Replace makes line breaks inside text content come out as the same CRLF pair used
            // for indentation.
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "  ",
                NewLineChars = "\r\n",
                NewLineHandling = NewLineHandling.Replace
            };
            // Disposing the writer flushes its output into sb before sb is read.
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                doc.Save(writer);
            }

            return sb.ToString();
        }


        void Import(string path)
        {
            _XmlDoc = new XmlDocument();
            // A load error is printed rather than thrown, and the programme scan still runs on
            // whatever _XmlDoc holds.
            try
            {
                _XmlDoc.Load(path);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("corrupt Xmltv input file");
                System.Console.WriteLine(ex.Message);
            }

            // The absolute path matches only programme elements that sit directly under a root
            // element named tv.
            XmlNodeList proglist = _XmlDoc.SelectNodes("/tv/programme");

            foreach (XmlElement o in proglist)
            {
                _LstProgrammes.Add(new programme(o));
            }
        }

       public XmlDocument Export(XmlDocument iDoc = null)
        {
            XmlDocument nDoc;

            // A passed document must have no root element yet, because appending the tv element as
            // a second root throws.
            if (iDoc == null)
            {
                nDoc = new XmlDocument();
            }
            else
            {
                nDoc = iDoc;
            }

            XmlDeclaration xmlDeclaration = nDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlElement rootnode = nDoc.DocumentElement;

            // In an empty document rootnode is null, so InsertBefore appends the declaration,
            // which then still comes before the tv root added next.
            nDoc.InsertBefore(xmlDeclaration, rootnode);
            //Create Tv root node
            XmlElement node = nDoc.CreateElement("tv");
            nDoc.AppendChild(node);


            if (!string.IsNullOrEmpty(date)) node.SetAttribute("date", date);
            if (!string.IsNullOrEmpty(source_info_url)) node.SetAttribute("source_info_url", source_info_url);
            if (!string.IsNullOrEmpty(source_info_name)) node.SetAttribute("source_info_name", source_info_name);
            if (!string.IsNullOrEmpty(source_data_url)) node.SetAttribute("source_data_url", source_data_url);
            if (!string.IsNullOrEmpty(generator_info_name)) node.SetAttribute("generator_info_name", generator_info_name);
            if (!string.IsNullOrEmpty(generator_info_url)) node.SetAttribute("generator_info_url", generator_info_url);

            XmlNode p;
            foreach (programme programme in _LstProgrammes)
            {
               // ImportNode deep-copies each exported programme element into nDoc before it is
               // appended under tv.
               p= nDoc.ImportNode(programme.Export(nDoc), true);
               node.AppendChild(p);
               
            }

            return nDoc;
        }

    }

}
