/*
 * Holds one scheduled item's data: an id, a title, a day number, a timing, two image URL strings
 * and two flags.
 */
using System;

namespace PELRINIA
{
    public class QrTransmission
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int Day { get; set; }
        public System.DateTime Timing { get; set; }
        /// <summary>
        /// An unconstrained int; this class defines no allowed values for it.
        /// </summary>
        public int State { get; set; }
        public string FBPImageUrl { get; set; }
        public string WSImageUrl { get; set; }
        public bool MobNotification { get; set; }
        public bool FBPost { get; set; }

        public QrTransmission()
        {
        }
    }
}
