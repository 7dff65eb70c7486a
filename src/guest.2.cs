/*
 * A credit tagged "guest", built from an XML element, which is then imported again here, or from a
 * plain name.
 */
using System.Xml;

namespace FENRIREL.common.xmltv
{
    public class guest:credit
    {
        public guest(XmlElement el = null)
            :base("guest",el)
        {
            Import(el);
        }

        public guest(string name)
            : base("guest", name)
        {

        }

    }
}
