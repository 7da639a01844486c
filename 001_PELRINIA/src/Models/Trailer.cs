namespace PELRINIA.Models
{
    /// <summary>
    /// One trailer stream of a poster; quality holds e.g. "1080" or "HLS".
    /// </summary>
    public class Trailer
    {
        public int id { get; set; }
        public string title { get; set; }
        public string quality { get; set; }
        public string url { get; set; }
    }
}
