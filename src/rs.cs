namespace FENRIREL.common.xmltv
{
    /// <summary>
    /// Element and attribute names read and written by the element classes.
    /// </summary>
    internal static class rs
    {
        internal static string desc()
        {
            return "desc";
        }

        internal static string Lang()
        {
            return "lang";
        }

        internal static string editor()
        {
            return "editor";
        }
    }
}
