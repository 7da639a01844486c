using System;

namespace PELRINIA
{
    /// <summary>
    /// One programme of SOLMETOR's schedule (ts.json).
    /// </summary>
    public class ScheduleClass
    {
        public string Name { get; set; }
        public DateTime Date { get; set; }
        public string ImgURL { get; set; }
        public string Description { get; set; }
    }
}
