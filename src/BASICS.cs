namespace FENRIREL.common.standards
{
    /// <summary>
    /// Names of the xmltv elements whose classes take them as their element name.
    /// </summary>
    internal static class BASICS
    {
        internal static string xmltvProducerChildOrderStringList()
        {
            return "producer";
        }

        internal static string xmltvPresenterChildOrderStringList()
        {
            return "presenter";
        }

        internal static string xmltvGuestChildOrderStringList()
        {
            return "guest";
        }
    }
}
