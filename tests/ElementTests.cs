/*
 * Checks the programme detail elements and the rules they share through BaseXmltv_Super. Each
 * element is parsed with Xml.Element, passed to its class and exported, and the result is compared
 * as XML text. The covered rules are attribute filtering by element, ignoring elements of another
 * name, order-independent equality with matching hash codes, and indented string output.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using FENRIREL.common.xmltv;
using Xunit;

namespace FENRIREL.common.xmltv.Tests
{
    /// <summary>
    /// Job 6: the programme detail elements.
    /// </summary>
    public class DetailElementTests
    {
        [Fact]
        public void TextWithALanguageIsReadAndWritten()
        {
            // Each delegate reads an element and exports it with a null document. The delegates
            // pair by index with the names array below, so both arrays must keep the same length
            // and order.
            Func<XmlElement, XmlElement>[] roundTrips = {
                el => new displayname(el).Export(null), el => new Description(el).Export(null),
                el => new Category(el).Export(null), el => new Country(el).Export(null),
                el => new Keyword(el).Export(null), el => new Language(el).Export(null),
                el => new LastChance(el).Export(null), el => new OrigLanguage(el).Export(null),
                el => new Premiere(el).Export(null) };
            string[] names = { "display-name", "desc", "category", "country", "keyword", "language", "last-chance", "orig-language", "premiere" };

            for (int i = 0; i < names.Length; i++)
            {
                string xml = "<" + names[i] + " lang=\"en\">Text</" + names[i] + ">";
                // The round trip must keep the lang attribute and the text exactly.
                Assert.Equal(xml, roundTrips[i](Xml.Element(xml)).OuterXml);
            }
            // The two-argument constructor takes the text first and the language second.
            Assert.Equal("<desc lang=\"fr\">Un film.</desc>", new Description("Un film.", "fr").Export(null).OuterXml);
            // With null text, Export returns null instead of an empty element.
            Assert.Null(new Category(null, "en").Export(null));
        }

        [Fact]
        public void PlainTextIsReadAndWritten()
        {
            Func<XmlElement, XmlElement>[] roundTrips = {
                el => new Present(el).Export(null), el => new Url(el).Export(null),
                el => new Value(el).Export(null), el => new Stereo(el).Export(null),
                el => new New(el).Export(null), el => new Director(el).Export(null),
                el => new Writer(el).Export(null), el => new Editor(el).Export(null),
                el => new Producer(el).Export(null), el => new Presenter(el).Export(null),
                el => new Guest(el).Export(null) };
            string[] names = { "present", "url", "value", "stereo", "new", "director", "writer", "editor", "producer", "presenter", "guest" };

            for (int i = 0; i < names.Length; i++)
            {
                string xml = "<" + names[i] + ">Text</" + names[i] + ">";
                Assert.Equal(xml, roundTrips[i](Xml.Element(xml)).OuterXml);
            }
            // A New built with no text still exports, as an empty self-closed element.
            Assert.Equal("<new />", new New().Export(null).OuterXml);
        }

        [Fact]
        public void AudioIsWrittenOnlyWithAChild()
        {
            Audio audio = new Audio(Xml.Element("<audio><present>yes</present><stereo>dolby</stereo></audio>"));

            Assert.Equal("<audio><present>yes</present><stereo>dolby</stereo></audio>", audio.Export(null).OuterXml);
            // An audio with no child elements exports to null.
            Assert.Null(new Audio(Xml.Element("<audio />")).Export(null));
        }

        [Fact]
        public void LengthKeepsItsUnitsAndRejectsAnother()
        {
            Assert.Equal("<length units=\"minutes\">90</length>", new Length(Xml.Element("<length units=\"minutes\">90</length>")).Export(null).OuterXml);
            Assert.Equal("<length units=\"hours\">2</length>", new Length("2", Length.Units.hours).Export(null).OuterXml);
            // With no units attribute, Length is expected to default to seconds.
            Assert.Equal(Length.Units.seconds, new Length(Xml.Element("<length>5400</length>")).units);
            // A units value outside the enum throws InvalidCastException from the constructor
            // itself.
            Assert.Throws<InvalidCastException>(() => new Length(Xml.Element("<length units=\"days\">1</length>")));
        }

        [Fact]
        public void IconIsWrittenOnlyWithASrc()
        {
            // Export writes src before height whatever their input order, and drops the element's
            // text content.
            Assert.Equal("<icon src=\"a.png\" height=\"10\" />", new Icon(Xml.Element("<icon height=\"10\" src=\"a.png\">text</icon>")).Export(null).OuterXml);
            // Without src the icon exports to null even though it holds a width.
            Assert.Null(new Icon(Xml.Element("<icon width=\"10\" />")).Export(null));
        }

        [Fact]
        public void RatingGenericIsReadAndWrittenUnderTheCallersName()
        {
            const string xml = "<star-rating system=\"imdb\"><value>7/10</value><icon src=\"s.png\" /></star-rating>";
            // The first argument supplies the element name, so one class serves differently named
            // rating elements.
            RatingGeneric r = new RatingGeneric("star-rating", Xml.Element(xml));

            Assert.Equal("imdb", r.System);
            Assert.Equal(xml, r.Export().OuterXml);

            RatingGeneric built = new RatingGeneric("star-rating", "7/10", "imdb");
            // Equals compares icons as well as value and system: the built rating differs until a
            // matching icon is added.
            Assert.False(built.Equals(r));
            built.Icons.Add(new Icon("s.png"));
            Assert.True(built.Equals(r));
            // Two ratings differing only in value are unequal.
            Assert.False(new RatingGeneric("rating", "7/10", "imdb").Equals(new RatingGeneric("rating", "8/10", "imdb")));
        }

        [Fact]
        public void ReviewKeepsTypeSourceAndReviewerBesideLang()
        {
            const string xml = "<review lang=\"en\" type=\"text\" source=\"Paper\" reviewer=\"Ann\">Good.</review>";
            Review r = new Review(Xml.Element(xml));

            Assert.Equal("Paper", r.Source);
            // All four attributes are kept and written in their input order.
            Assert.Equal(xml, r.Export(null).OuterXml);
        }
    }

    /// <summary>
    /// Job 7: the rules of BaseXmltv_Super.
    /// </summary>
    public class ElementRuleTests
    {
        [Fact]
        public void OnlyValidAttributesAreKept()
        {
            // alt is not a valid icon attribute, so it is dropped on import and ignored by
            // SetAttribute.
            Icon icon = new Icon(Xml.Element("<icon src=\"a.png\" alt=\"x\" />"));

            Assert.Equal(new[] { "src" }, new List<string>(icon.Attributes.Keys));
            icon.SetAttribute("alt", "y");
            Assert.Null(icon.GetAttribute("alt"));
            Assert.Equal("<icon src=\"a.png\" />", icon.Export(null).OuterXml);
        }

        [Fact]
        public void ElementOfAnotherNameImportsNothing()
        {
            // When the element name does not match the class, nothing is imported. For that reason
            // Length does not reject "days" here and exports null.
            Url url = new Url(Xml.Element("<icon>http://example.org</icon>"));

            Assert.True(url.IsEmpty());
            Assert.Null(new Length(Xml.Element("<icon units=\"days\">1</icon>")).Export(null));
        }

        [Fact]
        public void EqualsIgnoresAttributeOrderAndHashesAlike()
        {
            // a and b differ only in attribute order, while c differs in the src value.
            Icon a = new Icon(Xml.Element("<icon src=\"a.png\" width=\"10\" />"));
            Icon b = new Icon(Xml.Element("<icon width=\"10\" src=\"a.png\" />"));
            Icon c = new Icon(Xml.Element("<icon src=\"b.png\" width=\"10\" />"));

            Assert.True(a.Equals(b));
            Assert.False(a.Equals(c));
            Assert.False(new Url("x").Equals(new Url("y")));
            // Equal elements must give equal hash codes so they behave alike in hashed
            // collections.
            Assert.Equal(new Url("x").GetHashCode(), new Url("x").GetHashCode());
        }

        [Fact]
        public void ElementToStringIsIndented()
        {
            XmlElement el = new Audio(Xml.Element("<audio><stereo>mono</stereo></audio>")).Export(null);

            // The static ToString indents children by two spaces and separates lines with
            // Environment.NewLine. The instance ToString of a text-only element returns just its
            // text.
            Assert.Equal("<audio>" + Environment.NewLine + "  <stereo>mono</stereo>" + Environment.NewLine + "</audio>", BaseXmltv_Super.ToString(el));
            Assert.Equal("mono", new Stereo(Xml.Element("<stereo>mono</stereo>")).ToString());
        }
    }
}
