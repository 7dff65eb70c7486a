using System;

namespace FENRIREL.common.xmltv
{
    /// <summary>
    /// <presenter> - the people introducing topics and/or mingling with crowds - normally given as nested elements 
    /// in <credits>; can also be direct children of <credits>. 
    /// Could be repeated 48. Optional
    /// 
    /// <credits> would be normally selected source
    /// 
    /// </summary>
    public class Presenter : BaseXmltv_Super
    {
        /// <summary>
        /// Builds a presenter through the base constructor alone. This constructor makes no Import
        /// call of its own.
        /// </summary>
        public Presenter(System.Xml.XmlElement el = null)
            : base(FENRIREL.common.standards.BASICS.xmltvPresenterChildOrderStringList()
                , null // should not be order listed in presenter
                , el)
        { }
        

        /// <summary>
        /// Text form: the value is passed straight to the base, with the presenter child order list
        /// and no order listing.
        /// </summary>
        public Presenter(String value) 
            : base(FENRIREL.common.standards.BASICS.xmltvPresenterChildOrderStringList()
                  , null // should not be order listed in presenter 
                  , value
                  , null)
        { }

    }
}
