/*
 * Holds country dial-code entries, the channel currently playing, and the arguments passed when
 * opening a video full screen.
 */
namespace PELRINIA.Models
{
    public class CountryCodes
    {
        public string code { get; set; }
        public string name { get; set; }
        public string nameWithCode { get; set; }
        public string dialCode { get; set; }
    }

    /// <summary>
    /// Static, so only one playing channel is recorded at a time, and each new assignment replaces
    /// the last.
    /// </summary>
    public static class CurrentPlaying
    {
        public static string Channel { get; set; }
        public static string url { get; set; }
        public static string img { get; set; }
    }
    public class FullScreenVideoParam
    {
        public string cNameUrl { get; set; }
        public string channelName { get; set; }
        public bool fullScreenPressed { get; set; }
        public bool isLive { get; set; }
        public string title { get; set; } 
        public string description { get; set; } 
    }

    



}
