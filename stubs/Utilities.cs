// Stand-in for the maker's utilities library (not on any registry): the date formats Plugin parses.
namespace EVBERO.Utilities
{
    public static class DateUtils
    {
        // "MM/dd/yyyy HH:mm:ss" is how an ISO date that Json.NET read as a DateTime comes back as text.
        public static readonly string[] DATE_FORMATS = { "yyyy-MM-dd HH:mm:ss", "MM/dd/yyyy HH:mm:ss" };
    }
}
