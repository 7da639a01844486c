/*
 * Shapes for home-page and search data: HomeModel groups channels, slides and genres, and
 * SearchResult pairs channels with poster lists. Genres and channels nest their own poster,
 * category and country lists. HomePageLists keeps one HomeModel in a static property, so any page
 * can read what was last stored there.
 */
using System.Collections.Generic;
using static System.Collections.Specialized.BitVector32;

namespace PELRINIA.Models
{
    public class HomeModel
    {
        public List<Channels> channels { get; set; }
        public List<Slide> slides { get; set; }
        public List<Genre> genres { get; set; }
    }
    public class SearchResult
    {
        public List<Channels> channels { get; set; }
        public List<PostersList> posters { get; set; }

    }

    public class HomeContent
    {
        public List<Genre> genres { get; set; }
    }

    public class Channels
    {
        public int id { get; set; }
        public string title { get; set; }
        public string image { get; set; }
        public PostersList poster { get; set; }
        public List<Category> categories { get; set; }
        public List<Country> countries { get; set; }
    }

    public class Genre
    {
        public int id { get; set; }
        public string title { get; set; }
        public List<PostersList> posters { get; set; }
    }

    public class Category
    {
        public int id { get; set; }
        public string title { get; set; }
    }

    public class Country
    {
        public int id { get; set; }
        public string title { get; set; }
        public string image { get; set; }
    }

    /// <summary>
    /// Static, so the stored HomeModel is shared across the whole app and stays null until
    /// something assigns it.
    /// </summary>
    public static class HomePageLists
    {
        public static HomeModel HomepageContent { get; set; }
    }


}
