/*
 * Holds a category's id and title together with the posters listed under it.
 */
using System.Collections.Generic;

namespace PELRINIA.Models
{
    public class Categories
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public List<Poster> Posters { get; set; }
    }

   

}
