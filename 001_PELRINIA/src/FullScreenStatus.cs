namespace PELRINIA
{
    /// <summary>
    /// What the full-screen player is showing, set by the page that opens it.
    /// </summary>
    public static class FullScreenStatus
    {
        public static string cNameUrl;
        public static string ChannelName;
        public static bool fullScreenPressed;
        public static bool isLive;
    }
}
