/*
 * A credit tagged "producer", built from an XML element, which is then imported again here, or
 * from a plain name.
 */
using System.Xml;

namespace FENRIREL.common.xmltv
{
    public class producer:credit
    {
        public producer(XmlElement el = null)
            :base("producer", el)
        {
            Import(el);
        }

        public producer(string name)
            : base("producer", name)
        {

        }

    }
}
