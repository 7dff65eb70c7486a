/*
 * A credit tagged "presenter", built from an optional XML element or from a plain name, adding no
 * import step of its own.
 */
using System.Xml;

namespace FENRIREL.common.xmltv
{
    public class presenter : credit
    {
        public presenter(XmlElement el = null)
            :base("presenter",el)
        {
        }
        public presenter(string name)
            : base("presenter", name)
        {

        }

    }
}
