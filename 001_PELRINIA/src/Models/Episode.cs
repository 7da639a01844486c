using System.Collections.Generic;

namespace PELRINIA.Models
{
    /// <summary>
    /// One episode of a season; its neighbours are found by Id plus or minus one.
    /// </summary>
    public class Episode
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public List<Source> Sources { get; set; }
    }
}
