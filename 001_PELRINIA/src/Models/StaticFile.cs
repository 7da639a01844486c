/*
 * Mixes app-wide static values with table and display types. The static classes each hold single
 * shared values, such as the chosen background, update and player flags, and the selected country.
 * ContinueWatching is a SQLite row recording where playback stopped for a poster, season and
 * episode. ContinueWatchingDTO mirrors it for display, with the time as a string, plus a single
 * name and a watched percentage.
 */
using System;
using static System.Collections.Specialized.BitVector32;

namespace PELRINIA.Models
{
    public static class SelectedBg
    {
        public static string imgUrl { get; set; }
    }

    public static class CheckUpdate
    {
        public static bool UpdateMessageDisplayed { get; set; }
    }

    public class ContinueWatching
    {
        /// <summary>
        /// SQLite assigns id on insert, so a new row still holds 0 here.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int id { get; set; }

        public string posterName { get; set; }
        public int poster { get; set; }

        public string SeasonName { get; set; }
        public int season { get; set; }

        public string episodeName { get; set; }
        public int episode { get; set; }

        public string episodeImage { get; set; }

        /// <summary>
        /// Kept as a TimeSpan, while the DTO holds the same value as a string, so any copy between
        /// the two must convert it.
        /// </summary>
        public TimeSpan CurrentTime { get; set; }
    }

    public class ContinueWatchingDTO
    {
        public int id { get; set; }

        public string posterName { get; set; }
        public int poster { get; set; }

        public string SeasonName { get; set; }
        public int season { get; set; }

        public string episodeName { get; set; }
        public int episode { get; set; }

        public string episodeImage { get; set; }

        public string CurrentTime { get; set; }

        public string singleName { get; set; }

        /// <summary>
        /// An int, so percentages are whole numbers.
        /// </summary>
        public int watchedPercentage { get; set; }
    }



    public static class IsReturnFromFullScreen
    {
        public static bool ReturnedFromFullScreen { get; set; }
    }
    public static class LiveStreamFullScreen
    {
        public static bool requested { get; set; }
    }

    public static class iosVersion
    {
        public static string version { get; set; }
    }

    public static class PlayerStatus
    {
        public static bool isPlayerOpen { get; set; }
    }

    /// <summary>
    /// All four fields are set independently, so they stay consistent only if callers update them
    /// together.
    /// </summary>
    public static class SelectedCountry
    {
        public static string countryFlag { get; set; }
        public static string dialcode { get; set; }
        public static string code { get; set; }
        public static string name { get; set; }
    }

    public class countryCodesWithFlag
    {
        public string countryFlag { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public string nameWithCode { get; set; }
        public string dialCode { get; set; }
    }

    public class VersionFlag
    {
        public string name { get; set; }
        public object value { get; set; }
    }
}
