/*
 * Keeps the signed-in account's fields in static properties, so one set of values is shared across
 * the app; user can hold the matching LoggedInTable row.
 */
namespace PELRINIA.Models
{
    public static class LoggedInDetails
    {
        public static int id { get; set; }
        public static string name { get; set; }
        public static string username { get; set; }
        public static string salt { get; set; }
        public static string type { get; set; }
        public static string token { get; set; }
        public static string subscribed { get; set; }
        public static string url { get; set; }
        public static bool enabled { get; set; }
        public static bool status { get; set; }
        public static LoggedInTable user { get; set; }
    }
}
