namespace FENRIREL.common.xmltv
{
    /// <summary>
    /// Interface for all XML type items.
    /// 
    /// For rating
    /// <rating> - A rating. - there may be multiple ratings for different systems or countries (but not for the same system).
    /// 
    /// Could be repeated 16. Optional 
    /// 
    /// </summary>
    public interface IXmlElementRating
    {
        /// <summary>
        /// Each rating in a list should name a different system.
        /// </summary>
        string System { get; set; }
        /// <summary>
        /// The icons that belong to this rating.
        /// </summary>
        System.Collections.Generic.List<Icon> Icons { get; set; }
    }
}
