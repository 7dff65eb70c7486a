/*
 * Same shape as Rating but bound to the c.q.ig() element. All storing of value, system and
 * attributes is left to RatingGeneric.
 */
using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv
{

    public class StarRating : RatingGeneric
    {
        public StarRating(XmlElement el) : base(c.q.ig(), el) { }
        public StarRating(string value, string system) : base(c.q.ig(), value, system) { }
        public StarRating(
           string value = null,
           Dictionary<string, string> attrList = null) : base(c.q.ig(), value, attrList)
        {
        }

    }

}
