using System;

namespace PELRINIA
{
    public static class CurrentPlayingTime
    {
        /// <summary>
        /// One process-wide value; reads return TimeSpan.Zero until something assigns it.
        /// </summary>
        public static TimeSpan ptime { get; set; }
    }
}
