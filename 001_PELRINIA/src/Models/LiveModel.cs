/*
 * Describes one live channel: its display text, view and share counts, rating, how it plays, its
 * sources, categories and countries, plus colours for showing it.
 */
using System.Collections.Generic;

namespace PELRINIA.Models
{
    public class LiveModel
    {
        public int id { get; set; }
        public string title { get; set; }
        public string label { get; set; }
        public string sublabel { get; set; }
        public string description { get; set; }
        public string website { get; set; }
        public string classification { get; set; }
        public int views { get; set; }
        public int shares { get; set; }
        public double rating { get; set; }
        public string playas { get; set; }
        public bool comment { get; set; }
        public string image { get; set; }
        public bool selected { get; set; }
        public List<Source> sources { get; set; }
        public List<Category> categories { get; set; }
        public List<Country> countries { get; set; }
        /// <summary>
        /// Both colours start at named values, so an instance can be displayed even if no caller
        /// sets them; they are strings, not colour objects.
        /// </summary>
        public string textColor { get; set; } = "White";
        public string backgroundColor { get; set; } = "Transparent";
    }
}
