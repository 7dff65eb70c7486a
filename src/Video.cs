/*
 * Holds a video description as up to four optional child objects, each read from and written to
 * its own child element. The constructor clears them and then imports. Import fills only the
 * children it finds. Export builds the base element, appends each child that is present and not
 * empty, and returns null when it appended none.
 */
using System.Xml;

namespace FENRIREL.common.xmltv
{
        public class Video : BaseXmltv_Super
        {
            public Present Present { get; set; }
            public Colour Colour { get; set; }
            public Aspect Aspect { get; set; }
            public Quality Quality { get; set; }

            /// <summary>
            /// Reset runs first so every child starts null, and Import then sets only those found
            /// in el.
            /// </summary>
            public Video(XmlElement el = null)
            : base(c.q.ej(), null)
            {
                Reset();
                Import(el);
            }

            /// <summary>
            /// The base part is imported even for a null el, and the method then returns before the
            /// child lookups. A child missing from el keeps its earlier value, which matters when
            /// Import is called on an object that already holds children.
            /// </summary>
            public void Import(XmlElement el)
            {
                base.Import(el);

                if (el == null)
                    return;

                XmlElement e = (XmlElement)el.SelectSingleNode(c.q.dm());
                if (e != null)
                    Present = new Present(e);

                e = (XmlElement)el.SelectSingleNode(c.q.eh());
                if (e != null)
                    Colour = new Colour(e);

                e = (XmlElement)el.SelectSingleNode(c.q.eg());
                if (e != null)
                    Aspect = new Aspect(e);

                e = (XmlElement)el.SelectSingleNode(c.q.ei());
                if (e != null)
                    Quality = new Quality(e);
            }

            public XmlElement Export(XmlDocument iDoc)
            {
                // Uses the two-argument base Export. ret_val counts how many children were
                // actually appended.
                XmlElement res = Export(iDoc, null);
                int ret_val = 0;
                if (res != null)
                {
                    if (Present != null && !Present.IsEmpty())
                    {
                        XmlElement ch = Present.Export(res.OwnerDocument);
                        if (ch != null)
                        {
                            res.AppendChild(ch);
                            ret_val++;
                        }
                    }

                    if (Colour != null && !Colour.IsEmpty())
                    {
                        XmlElement ch = Colour.Export(res.OwnerDocument);
                        if (ch != null)
                        {
                            res.AppendChild(ch);
                            ret_val++;
                        }
                    }

                    if (Aspect != null && !Aspect.IsEmpty())
                    {
                        XmlElement ch = Aspect.Export(res.OwnerDocument);
                        if (ch != null)
                        {
                            res.AppendChild(ch);
                            ret_val++;
                        }
                    }

                    if (Quality != null && !Quality.IsEmpty())
                    {
                        XmlElement ch = Quality.Export(res.OwnerDocument);
                        if (ch != null)
                        {
                            res.AppendChild(ch);
                            ret_val++;
                        }
                    }
                }

                // A Video whose four children are all null or empty exports as null rather than as
                // a bare element, even when the base element itself was built.
                if (ret_val == 0)
                    return null;

                return res;
            }

            void Reset()
            {
                Present = null;
                Colour = null;
                Aspect = null;
                Quality = null;
            }
        }
   
}
