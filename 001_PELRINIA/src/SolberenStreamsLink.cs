/*
 * Plain data holders with no behaviour: a static string and a static list of stream records, each
 * record carrying text fields plus parallel now and next groups, each group holding a string, a
 * time string and an int type.
 */
using System.Collections.Generic;

namespace PELRINIA
{
    public class SolberenStreamLink
    {
        public static string content
        {
            get;
            set;
        }
    }
    public class SolberenStreams
    {
        /// <summary>
        /// Static and shared process-wide; it stays null until a caller assigns a list, so readers
        /// must check before iterating.
        /// </summary>
        public static List<SolberenStream> SolberenStreamsList { get; set; }
    }

    public class SolberenStream
    {
        public int id
        {
            get; set;
        }
        public string body
        {
            get;
            set;
        }

        public string title
        {
            get;
            set;
        }

        public string image
        {
            get;
            set;
        }

        public string channel_name
        {
            get;
            set;
        }

        public string now
        {
            get;
            set;
        }

        /// <summary>
        /// The time is kept as text and never parsed, like nexttime.
        /// </summary>
        public string nowtime
        {
            get;
            set;
        }

        public int type_now
        {
            get;
            set;
        }
        public string next
        {
            get;
            set;
        }

        public string nexttime
        {
            get;
            set;
        }

        public int type_next
        {
            get;
            set;
        }
    }
}
