/*
 * Holds one transmission record as plain settable properties: text fields, an image URL string, an
 * integer day, start and end TimeSpan values, and integer state, program and category ids.
 */
using System;

namespace PELRINIA
{
    public class SyvotorTransmission
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string WebSiteImageURL { get; set; }
        public Int32 Day { get; set; }
        public TimeSpan TimingStart { get; set; }
        public TimeSpan TimingEnd { get; set; }
        public Int32 State { get; set; }
        public Int32 ProgramId { get; set; }
        public Int32 CategoryId { get; set; }
    }
}
