namespace PELRINIA.Models
{
    /// <summary>
    /// One poster of a category or group.
    /// </summary>
    public class Poster
    {
        public int id { get; set; }
        public string title { get; set; }
        public string image { get; set; }
    }
}
