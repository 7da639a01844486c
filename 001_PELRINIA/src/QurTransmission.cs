/*
 * Holds one scheduled item's data through settable properties only: an id, a title, a day number,
 * a timing, an overtime flag, two image URL strings and two notification flags.
 */
using System;

namespace PELRINIA
{
    public class QurTransmission
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int Day { get; set; }
        public System.DateTime Timing { get; set; }
        public bool Overtime { get; set; }
        public string FBImageURL { get; set; }
        public string WebSiteImageURL { get; set; }
        public bool MobNotification { get; set; }
        public bool FBNotification { get; set; }
        public QurTransmission()
        {
        }
    }
}
