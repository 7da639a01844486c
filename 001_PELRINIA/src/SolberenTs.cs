/*
 * Holds one record of text fields with a start and end DateTime, and has no behaviour of its own.
 */
using System;

namespace PELRINIA
{
    public class SolberenTs
    {
        public string name
        {
            get;
            set;
        }

        public string channel_name
        {
            get;
            set;
        }

        public DateTime start_time
        {
            get;
            set;
        }

        public DateTime end_time
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as a string, apart from start_time and end_time, and nothing here keeps it equal
        /// to their difference.
        /// </summary>
        public string duration
        {
            get;
            set;
        }

        public string body
        {
            get;
            set;
        }
        public string tag
        {
            get;
            set;
        }
        public string type
        {
            get;
            set;
        }
    }
}
