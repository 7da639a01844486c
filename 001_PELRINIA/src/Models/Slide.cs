namespace PELRINIA.Models
{
    /// <summary>
    /// One banner of the home carousel; id and type also name an item for the MyLists calls.
    /// </summary>
    public class Slide
    {
        public int id { get; set; }
        public string type { get; set; }
        public string title { get; set; }
        public string image { get; set; }
        public PostersList poster { get; set; }
    }
}
