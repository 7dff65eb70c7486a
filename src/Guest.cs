using System;

namespace FENRIREL.common.xmltv
{
    /// <summary>
    /// <guest> - information about those taking part in the programme - used when people appear in the programme 
    /// but are not the main focus (satire, panel show, and similar programmes). - normally given as nested elements 
    /// in <credits>; can also be direct children of <credits>. 
    /// 
    /// Could be repeated 48. Optional. 
    /// </summary>
    public class Guest : BaseXmltv_Super
    {
        /// <summary>
        /// Builds a guest from an element, passing the guest child order list. The second base
        /// argument is null because guest entries take no order listing.
        /// </summary>
        public Guest(System.Xml.XmlElement el = null)
            : base(FENRIREL.common.standards.BASICS.xmltvGuestChildOrderStringList()
                , null // should not be order listed in guest 
                , el)
        {
            // Import runs even when el keeps its null default, so Import has to accept a null
            // element.
            Import(el);
        }
        /// <summary>
        /// Builds a guest from plain text only. No element is imported, and no order listing is
        /// given.
        /// </summary>
        public Guest(String value)
            : base(FENRIREL.common.standards.BASICS.xmltvGuestChildOrderStringList()
                , null // should not be order listed in guest 
                , value
                , null)
        {
        }

    }
}
