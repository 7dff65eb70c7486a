using System;

namespace FENRIREL.common.xmltv
{
    /// <summary>
    /// The producer of the programme - someone other than the director.
    /// Could be repeated 48. Optional.
    /// </summary>
    public class Producer : BaseXmltv_Super
    {
        /// <summary>
        /// Builds a producer from an element, using the producer child order list.
        /// </summary>
        public Producer(System.Xml.XmlElement el = null)
            : base(FENRIREL.common.standards.BASICS.xmltvProducerChildOrderStringList()
                , null // should not be order listed in producer 
                , el)
        {
            // Called with the null default too, so Import must tolerate a missing element.
            Import(el);
        }

        /// <summary>
        /// Text form: no element is imported.
        /// </summary>
        public Producer(String value)
            : base(FENRIREL.common.standards.BASICS.xmltvProducerChildOrderStringList()
                  , null // should not be order listed in producer 
                  , value
                  , null)
        {
        }
    }
}
