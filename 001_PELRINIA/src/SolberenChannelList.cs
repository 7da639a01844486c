/*
 * Holds one static, settable SolberenStream list that all instances share.
 */
using System.Collections.Generic;

namespace PELRINIA
{
    public class SolberenChannelList
    {
        /// <summary>
        /// Starts as null until something assigns it.
        /// </summary>
        public static List<SolberenStream> channelList { get; set; }

        public SolberenChannelList()
        {
        }
    }
}
