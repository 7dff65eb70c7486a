/*
 * Checks that credits reads all ten roles, writes them back in one fixed order whatever order they
 * were read in, drops credits with no name, and starts with empty lists when built without an
 * element.
 */
using System.Xml;
using FENRIREL.common.xmltv;
using Xunit;

namespace FENRIREL.common.xmltv.Tests
{
    public class CreditsTests
    {
        [Fact]
        public void AllTenRolesAreReadAndWrittenInTheirOrder()
        {
            // The roles are given in reverse of the expected output order, with two actors. The
            // export on the next line must reorder the roles and keep the two actors in their own
            // order.
            credits c = new credits(Xml.Element("<credits><guest>G</guest><commentator>Co</commentator><presenter>Pr</presenter><editor>E</editor><composer>C</composer><producer>P</producer><adapter>Ad</adapter><writer>W</writer><actor role=\"Hero\">A1</actor><actor>A2</actor><director>D</director></credits>"));

            Assert.Equal("<credits><director>D</director><actor role=\"Hero\">A1</actor><actor>A2</actor><writer>W</writer><adapter>Ad</adapter><producer>P</producer><composer>C</composer><editor>E</editor><presenter>Pr</presenter><commentator>Co</commentator><guest>G</guest></credits>",
                c.Export(null).OuterXml);
            Assert.Equal("Hero", c.actors[0].role);
            // An actor without a role attribute reports an empty string rather than null.
            Assert.Equal("", c.actors[1].role);
        }

        [Fact]
        public void ACreditWithNoNameIsLeftOut()
        {
            // A director whose text is only a space and an actor with empty text are both expected
            // to be left out, so whitespace alone counts as no name.
            credits c = new credits(Xml.Element("<credits><director> </director><actor role=\"Hero\"></actor><writer>W</writer></credits>"));

            Assert.Equal("<credits><writer>W</writer></credits>", c.Export(null).OuterXml);
        }

        [Fact]
        public void CreditsBuiltWithoutAnElementHaveEmptyListsAndAddedCreditsAreWritten()
        {
            // The parameterless constructor leaves every list empty but usable, so roles can be
            // added directly. Export accepts either null or a fresh document.
            credits c = new credits();
            // A null role is written as an actor with no role attribute.
            c.actors.Add(new actor("A", null));
            c.guests.Add(new guest("G"));

            Assert.Empty(c.commentators);
            Assert.Equal("<credits><actor>A</actor><guest>G</guest></credits>", c.Export(new XmlDocument()).OuterXml);
        }
    }
}
