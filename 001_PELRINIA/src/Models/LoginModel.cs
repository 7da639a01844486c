/*
 * Models login replies and their local storage. LoggingIn and LoggedIn each carry a code, a
 * message and a list of name/value pairs whose values are untyped objects, so callers must cast
 * them. LoggedInTable is a SQLite table row for the account.
 */
using SQLite;
using System.Collections.Generic;
using static System.Collections.Specialized.BitVector32;

namespace PELRINIA.Models
{
    public class LoggingIn
    {
        public int code { get; set; }
        public string message { get; set; }
        public List<Value> values { get; set; }
    }

    public class Value
    {
        public string name { get; set; }
        public object value { get; set; }
    }
    
    public class LoggedIn
    {
        public int code { get; set; }
        public string message { get; set; }
        public List<values> values { get; set; }
    }

    public class values
    {
        public string name { get; set; }
        public object value { get; set; }
    }

    public class LoggedInTable
    {
        /// <summary>
        /// id is the local row key that SQLite assigns on insert; the account's own id goes in
        /// LoggedInId, so the two must not be mixed up.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public int LoggedInId { get; set; }
        public string name { get; set; }
        public string username { get; set; }
        public string salt { get; set; }
        public string type { get; set; }
        public string token { get; set; }
        public string subscribed { get; set; }
        public string url { get; set; }
        public bool enabled { get; set; }
    }
}
