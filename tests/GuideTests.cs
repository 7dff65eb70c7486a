/*
 * Provides a helper that parses an XML string into an element, then checks tv against guide files
 * written to temporary paths. It covers reading a file and writing it back, writing only the guide
 * attributes a caller set, and handling missing or malformed files, which give an empty guide
 * instead of an exception.
 */
using System.IO;
using System.Xml;
using FENRIREL.common.xmltv;
using Xunit;

namespace FENRIREL.common.xmltv.Tests
{
    internal static class Xml
    {
        /// <summary>
        /// Each call loads the string into its own new XmlDocument and returns the root element.
        /// </summary>
        public static XmlElement Element(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }
    }

    public class GuideTests
    {
        /// <summary>
        /// The programme carries many programme attributes, two descriptions in different
        /// languages, full credits and two episode numbers in different systems.
        /// </summary>
        private const string Programme1 =
            "<programme start=\"20261213200000 +0000\" stop=\"20261213210000 +0000\" pdc_start=\"20261213195500 +0000\" vps_start=\"20261213195800 +0000\" showview=\"12345\" videoplus=\"67890\" channel=\"one.example.org\" clumpidx=\"0/1\">" +
            "<desc lang=\"en\">A detective returns.</desc>" +
            "<desc lang=\"fr\">Une détective revient.</desc>" +
            "<credits><director>D</director><actor role=\"Hero\">A</actor><writer>W</writer><adapter>Ad</adapter><producer>P</producer><composer>C</composer><editor>E</editor><presenter>Pr</presenter><commentator>Co</commentator><guest>G</guest></credits>" +
            "<episode-num system=\"xmltv_ns\">1/3.4/10.</episode-num>" +
            "<episode-num system=\"onscreen\">S2 E5</episode-num>" +
            "</programme>";

        /// <summary>
        /// The second programme is the expected exported form of the sparser programme written into
        /// the first guide file.
        /// </summary>
        private const string Programme2 = "<programme start=\"20261213210000 +0000\" channel=\"two.example.org\" />";

        private static string WriteGuide(string xml)
        {
            // GetTempFileName creates an empty file and returns its path, which is then
            // overwritten with the guide text.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, xml);
            return path;
        }

        [Fact]
        public void GuideFileIsReadAndWrittenBack()
        {
            // The second programme has empty stop and clumpidx attributes and an explicit end tag.
            // The assertion below expects it written as Programme2, so empty attributes are not
            // exported and the XML declaration is not part of the root element.
            string path = WriteGuide("<?xml version=\"1.0\" encoding=\"UTF-8\"?><tv>" + Programme1 +
                "<programme start=\"20261213210000 +0000\" stop=\"\" clumpidx=\"\" channel=\"two.example.org\"></programme></tv>");

            tv guide = new tv(path);
            XmlDocument doc = guide.Export();

            Assert.Equal("<tv>" + Programme1 + Programme2 + "</tv>", doc.DocumentElement.OuterXml);
            Assert.Contains("<episode-num system=\"onscreen\">S2 E5</episode-num>", guide.ToString());
        }

        [Fact]
        public void GuideWritesOnlyTheAttributesACallerSet()
        {
            tv guide = new tv(WriteGuide("<tv>" + Programme2 + "</tv>"));
            // Only the guide attributes set here are expected in the output, in the order date
            // then generator_info_name.
            guide.date = "20261213";
            guide.generator_info_name = "tests";

            Assert.Equal("<tv date=\"20261213\" generator_info_name=\"tests\">" + Programme2 + "</tv>", guide.Export().DocumentElement.OuterXml);
        }

        [Fact]
        public void MissingOrBrokenFileGivesAGuideWithNoProgrammes()
        {
            // The file is missing its closing tags, so it is not well-formed XML.
            string broken = WriteGuide("<tv>" + Programme2 + "<programme start=\"1\" channel=\"x\">");
            StringWriter console = new StringWriter();
            TextWriter stdout = System.Console.Out;
            // The console is redirected to capture the message for a corrupt file, and the finally
            // block restores it even if a constructor throws.
            System.Console.SetOut(console);
            tv missing, corrupt;
            try
            {
                missing = new tv(Path.Combine(Path.GetTempPath(), "no-such-guide.xml"));
                corrupt = new tv(broken);
            }
            finally
            {
                System.Console.SetOut(stdout);
            }

            // A missing file and a corrupt file both give an empty tv element without an
            // exception, and only the corrupt file's message is checked.
            Assert.Equal("<tv />", missing.Export().DocumentElement.OuterXml);
            Assert.Equal("<tv />", corrupt.Export().DocumentElement.OuterXml);
            Assert.Contains("corrupt Xmltv input file", console.ToString());
        }
    }
}
