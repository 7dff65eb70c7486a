/*
 * Checks that Channel reads an element and writes it back unchanged, that it can be built from an
 * id and a display name, and that its Add methods skip an item matching one it already holds.
 * Shared state is limited to the ChannelXml fixture, which each test parses afresh through
 * Xml.Element.
 */
using System.Collections.Generic;
using System.Xml;
using FENRIREL.common.xmltv;
using Xunit;

namespace FENRIREL.common.xmltv.Tests
{
    public class ChannelTests
    {
        /// <summary>
        /// The fixture holds two display names in different languages, one icon with size
        /// attributes and one url, so every Add method has an existing entry to collide with.
        /// </summary>
        private const string ChannelXml =
            "<channel id=\"one.example.org\">" +
            "<display-name lang=\"en\">One</display-name><display-name lang=\"fr\">Un</display-name>" +
            "<icon src=\"one.png\" height=\"40\" width=\"40\" />" +
            "<url>http://example.org/one</url>" +
            "</channel>";

        [Fact]
        public void ChannelIsReadAndWrittenBack()
        {
            Channel c = new Channel(Xml.Element(ChannelXml));

            Assert.Equal("one.example.org", c.Id);
            // Export with no argument is expected to reproduce the input exactly, including
            // attribute order and the self-closed icon.
            Assert.Equal(ChannelXml, c.Export().OuterXml);
            // ToString is expected to indent each child by two spaces.
            Assert.Contains("  <display-name lang=\"en\">One</display-name>", c.ToString());
        }

        [Fact]
        public void ChannelIsBuiltFromAnIdAndADisplayName()
        {
            Channel c = new Channel("two", new displayname("Two", new Dictionary<string, string> { { "lang", "en" } }));

            Assert.Equal("<channel id=\"two\"><display-name lang=\"en\">Two</display-name></channel>", c.Export(new XmlDocument()).OuterXml);
        }

        [Fact]
        public void AddMethodsSkipOneThatIsAlreadyThere()
        {
            Channel c = new Channel(Xml.Element(ChannelXml));

            // Adding "One" and "one.png" is expected to change nothing even though the new items
            // lack the lang, height and width of the stored ones, so a match on the text or src
            // alone counts as a duplicate.
            c.AddDisplayName(new displayname("One"));
            c.AddDisplayName(new displayname("Eins"));
            c.AddIcon(new Icon("one.png"));
            c.AddIcon(new Icon("t.png"));
            c.AddUrl(new Url("http://example.org/one"));
            c.AddUrl(new Url("http://example.org/uno"));

            // New values are appended after the ones read from the element, in the order they were
            // added.
            Assert.Equal(new[] { "One", "Un", "Eins" }, c.Displaynames.ConvertAll(d => d.Value));
            Assert.Equal(new[] { "one.png", "t.png" }, c.Icons.ConvertAll(i => i.GetAttribute("src")));
            Assert.Equal(new[] { "http://example.org/one", "http://example.org/uno" }, c.Urls.ConvertAll(u => u.Value));
        }
    }
}
