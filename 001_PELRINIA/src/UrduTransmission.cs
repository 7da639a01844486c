/*
 * Plain data holder for one entry: title, description, image link, day number, start and end
 * times, state, and program and category ids; it has no logic.
 */
using System;


namespace PELRINIA
{
    public class UrduTransmission
    
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string WebSiteImageURL { get; set; }
        public int Day { get; set; }
        /// <summary>
        /// Start and end are set independently, and nothing in this class checks how they relate.
        /// </summary>
        public DateTime TimingStart { get; set; }

        public DateTime TimingEnd { get; set; }
        public int State { get; set; }
        public int ProgramId { get; set; }

        
        public int CategoryId { get; set; }
    }
}
