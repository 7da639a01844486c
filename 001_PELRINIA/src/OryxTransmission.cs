/*
 * Mutable data holder with settable properties for an item's identity, text, image URL, day, start
 * and end times, state and related program and category ids; it has no behavior.
 */
using System;

namespace PELRINIA
{
    public class OryxTransmission
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public string WebSiteImageURL { get; set; }

        public int Day { get; set; }

        public DateTime TimingStart { get; set; }

        public DateTime TimingEnd { get; set; }
        public int State { get; set; }

        /// <summary>
        /// Related program and category are referenced only by integer id, not by object.
        /// </summary>
        public int ProgramId { get; set; }

        public int CategoryId { get; set; }
    }
}
