/*
 * Rating is a RatingGeneric bound to the c.q.ie() element. Its nested comparer lets ratings be
 * matched in hash-based collections.
 */
using System.Collections.Generic;
using System.Xml;

namespace FENRIREL.common.xmltv
{
   
        public class Rating : RatingGeneric
        {
            public Rating(XmlElement el) : base(c.q.ie(), el) { }
            public Rating(string value, string system) : base(c.q.ie(), value, system) { }
            public Rating(
               string value = null,
               Dictionary<string, string> attrList = null) : base(c.q.ie(), value, attrList)
            {
            }

            public class RatingComparer : IEqualityComparer<Rating>
            {
                /// <summary>
                /// Ratings match when b is not null, a.Equals(b) holds and the Value strings are
                /// equal. Their Icons must also be both null, or have the same count with every
                /// icon of a contained in b. Order is ignored, so [x, y] matches [y, x].
                /// </summary>
                public bool Equals(Rating a, Rating b)
                {
                    if (b == null)
                        return false;

                    if (!a.Equals(b))
                        return false;

                    if (!a.Value.Equals(b.Value))
                        return false;

                    if (a.Icons != null && b.Icons != null)
                    {
                        if (!a.Icons.Count.Equals(b.Icons.Count))
                            return false;

                        foreach (Icon i in a.Icons)
                            if (!b.Icons.Contains(i))
                                return false;

                        return true;
                    }

                    if (a.Icons != null || b.Icons != null)
                        return false;

                    return true;
                }
                public int GetHashCode(Rating a)
                {
                    // The hash comes from the markup that Export(null) produces, so ratings that
                    // export to the same XML share a hash.
                    return a.Export(null).OuterXml.GetHashCode();
                }
            }
       
    }
}
