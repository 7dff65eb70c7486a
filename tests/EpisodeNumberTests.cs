/*
 * Xunit tests for two episode-number types, episodenum and EpisodeNum, that hold series, episode
 * and part numbers with their totals. A value is read from an episode-num element or from text in
 * a named system and written back as text or as an element. In xmltv_ns each number is one lower
 * than the stored one, so "2/5.3/10." gives Series 3 and Episode 4, while totals stay as written.
 * Numbers that are not set read as int.MinValue.
 */
using System;
using System.Xml;
using FENRIREL.common.xmltv;
using Xunit;

namespace FENRIREL.common.xmltv.Tests
{
    /// <summary>
    /// Job 3: the lowercase episodenum.
    /// </summary>
    public class episodenumTests
    {
        /// <summary>
        /// Used as both the input and the expected export, so reading and writing it back must give
        /// the same text.
        /// </summary>
        private const string XmltvNs = "<episode-num system=\"xmltv_ns\">2/5.3/10.</episode-num>";

        [Fact]
        public void ElementIsReadAndWrittenInEachNotation()
        {
            episodenum e = new episodenum(Xml.Element(XmltvNs));

            // Only series and episode are given, so Part and PartTotal stay unset.
            Assert.Equal(new[] { 3, 5, 4, 10, int.MinValue, int.MinValue }, new[] { e.Series, e.SeriesTotal, e.Episode, e.EpisodeTotal, e.Part, e.PartTotal });
            Assert.Equal(XmltvNs, e.Export(new XmlDocument()).OuterXml);
            Assert.Equal("2/5.3/10.", e.ToString());
            // A null document is accepted here and still gives an element.
            Assert.Equal("<episode-num system=\"onscreen\">S3/5 E4/10</episode-num>", e.Export(null, "onscreen").OuterXml);
            Assert.Equal("<episode-num system=\"debug\">2/5.3/10. | S3/5 E4/10</episode-num>", e.Export(null, "debug").OuterXml);
            // Setting Series to 1 shows up as 0 in the xmltv_ns text, the element and ToString
            // alike.
            e.Series = 1;
            Assert.Equal("0/5.3/10.", e.ToString("xmltv_ns"));
            Assert.Equal("0/5.3/10.", e.ToString());
            Assert.Equal("<episode-num system=\"xmltv_ns\">0/5.3/10.</episode-num>", e.Export(new XmlDocument()).OuterXml);
        }

        [Fact]
        public void XmltvNsWithNoPartsSetLeavesEveryNumberUnset()
        {
            // Blank or space-only parts leave every number unset, so the ratio is 0, xmltv_ns
            // prints only the two dots and onscreen prints nothing.
            episodenum e = episodenum.Parse("xmltv_ns", " . . ");

            Assert.Equal(0f, e.SubPartsRatio);
            Assert.Equal("..", e.ToString("xmltv_ns"));
            Assert.Equal("", e.ToString("onscreen"));
        }

        [Fact]
        public void OnscreenIsReadWithTheDefaultTemplateOrAPattern()
        {
            episodenum e = episodenum.Parse("onscreen", "S2/4 E3/12 P1/2");
            // Each onscreen number loses one in xmltv_ns, and the totals stay as they are: P1/2
            // becomes 0/2.
            Assert.Equal("1/4.2/12.0/2", e.ToString("xmltv_ns"));
            Assert.Equal("S2/4 E3/12 P1/2", e.ToString("onscreen"));

            // With this pattern the leading zero in "04" is still read as 4, and writing with the
            // same pattern gives "3x4".
            Assert.True(episodenum.TryParse("onscreen", "3x04", "'S1'x'E1'", out episodenum p));
            Assert.Equal(3, p.Series);
            Assert.Equal(4, p.Episode);
            Assert.Equal("3x4", p.ToString("onscreen", "'S1'x'E1'"));
        }

        [Fact]
        public void BadValuesAndPatternsAreRejected()
        {
            episodenum e = new episodenum();
            Assert.False(e.Import("xmltv_ns", "5/3.."));
            // The series term appears twice in this input, and it is rejected.
            Assert.False(e.Import("onscreen", "S2 E3 S4"));
            Assert.False(e.Import("onscreen", "5/3", "'St1'/'S1'"));
            Assert.Equal(0f, e.SubPartsRatio);

            // Building from an element with bad text does not throw: the numbers stay unset and
            // ToString returns the raw text.
            episodenum bad = new episodenum(Xml.Element("<episode-num system=\"xmltv_ns\">x.y</episode-num>"));
            Assert.Equal(0f, bad.SubPartsRatio);
            Assert.Equal("x.y", bad.ToString());

            Assert.False(episodenum.TryParse("xmltv_ns", "x.y", out episodenum _));
            // Parse throws ArgumentException here, while EpisodeNum.Parse throws FormatException
            // for a bad pattern.
            Assert.Throws<ArgumentException>(() => episodenum.Parse("xmltv_ns", "x.y"));

            Assert.True(episodenum.IsValidXmltv_ns("1/3.4."));
            Assert.False(episodenum.IsValidXmltv_ns("S1 E2"));
        }
    }

    /// <summary>
    /// Job 4: the element class EpisodeNum.
    /// </summary>
    public class EpisodeNumTests
    {
        private const string XmltvNs = "<episode-num system=\"xmltv_ns\">2/5.3/10.</episode-num>";

        [Fact]
        public void ElementIsExportedUnderTheSystemItWasWrittenIn()
        {
            EpisodeNum n = new EpisodeNum(Xml.Element(XmltvNs));

            Assert.Equal(new[] { 3, 5, 4, 10, int.MinValue, int.MinValue }, new[] { n.Series, n.SeriesTotal, n.Episode, n.EpisodeTotal, n.Part, n.PartTotal });
            Assert.Equal("<episode-num system=\"onscreen\">S3/5 E4/10</episode-num>", n.Export(new XmlDocument(), EpisodeNum.Onscreen).OuterXml);
            Assert.Equal("<episode-num system=\"debug\">2/5.3/10. | S3/5 E4/10</episode-num>", n.Export(null, EpisodeNum.Debug).OuterXml);
            Assert.Equal(XmltvNs, n.Export(new XmlDocument()).OuterXml);
            // Four of the six numbers are set, so the ratio is 4/6.
            Assert.Equal(4f / 6f, n.SubPartsRatio, 5);
        }

        [Fact]
        public void OnscreenIsReadFromValueAndSystemOrWithAPattern()
        {
            EpisodeNum n = new EpisodeNum("S2 E5", EpisodeNum.Onscreen);
            Assert.Equal("1.4.", n.ToString(EpisodeNum.Xmltv_ns));
            Assert.Equal("S2 E5", n.ToString());
            n.Import(Xml.Element("<episode-num system=\"onscreen\">S3 E6</episode-num>"));
            Assert.Equal(3, n.Series);
            Assert.Equal(6, n.Episode);

            // The uppercase X is still matched. Export keeps the text as it was written, and
            // ToString without a pattern uses the "S3 E4" form.
            Assert.True(EpisodeNum.TryParse("onscreen", "3X04", "'S1'x'E1'", out EpisodeNum p));
            Assert.Equal("<episode-num system=\"onscreen\">3X04</episode-num>", p.Export(new XmlDocument()).OuterXml);
            Assert.Equal(3, p.Series);
            Assert.Equal(4, p.Episode);
            Assert.Equal("S3 E4", p.ToString(EpisodeNum.Onscreen));
            Assert.Equal("3x4", p.ToString(EpisodeNum.Onscreen, "'S1'x'E1'"));
        }

        [Fact]
        public void SettingSystemOrValueParsesAgain()
        {
            // "1.2." is not valid onscreen text, so Series stays unset until System is changed.
            EpisodeNum n = new EpisodeNum("1.2.", EpisodeNum.Onscreen);
            Assert.Equal(int.MinValue, n.Series);

            // Changing System parses the stored text again as xmltv_ns, so "1.2." gives Series 2
            // and Episode 3.
            n.System = EpisodeNum.Xmltv_ns;
            Assert.Equal(2, n.Series);
            Assert.Equal(3, n.Episode);

            n.Value = "4.5.";
            Assert.Equal(5, n.Series);
            Assert.Equal("4.5.", n.Value);

            // Episode 7 is written as 6 in xmltv_ns, and both the text and the exported element
            // reflect the change.
            n.Episode = 7;
            Assert.Equal("4.6.", n.ToString());
            Assert.Equal("<episode-num system=\"xmltv_ns\">4.6.</episode-num>", n.Export(new XmlDocument()).OuterXml);
        }

        [Fact]
        public void BadValuesAndPatternsAreRejected()
        {
            EpisodeNum n = new EpisodeNum();
            Assert.False(n.Import("xmltv_ns", "5/3.."));
            // A failed Import leaves the numbers unset.
            Assert.Equal(int.MinValue, n.Series);
            Assert.False(n.Import("onscreen", "S2 E3 S4"));
            Assert.Equal(int.MinValue, n.Series);
            Assert.False(n.Import("onscreen", "5/3", "'St1'/'S1'"));
            Assert.Throws<FormatException>(() => EpisodeNum.Parse("onscreen", "5/3", "'St1'/'S1'"));
            Assert.False(EpisodeNum.TryParse("xmltv_ns", "x.y", out EpisodeNum _));
            // With no numbers set, exporting as onscreen returns null rather than an empty
            // element.
            Assert.Null(n.Export(new XmlDocument(), EpisodeNum.Onscreen));

            Assert.True(EpisodeNum.IsValidXmltv_ns("1/3.4."));
            Assert.False(EpisodeNum.IsValidXmltv_ns("S1 E2"));
        }
    }
}
