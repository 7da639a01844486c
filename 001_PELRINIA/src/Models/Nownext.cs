/*
 * Describes a schedule entry by day, title, program, and start and end times, all kept as strings;
 * NowNextDTo adds background and text colours for display.
 */
namespace PELRINIA.Models
{
    public class NowNext
    {
        public string dayName { get; set; }
        public string title { get; set; }
        public string program { get; set; }
        public string startTime { get; set; }
        public string enTime { get; set; }
    }

    public class NowNextDTo
    {
        public string dayName { get; set; }
        public string title { get; set; }
        public string program { get; set; }
        public string startTime { get; set; }
        public string enTime { get; set; }
        public string bgColor { get; set; }
        public string textColor { get; set; }
    }
}
