/*
 * A list of posters that also carries the title of their category, so one object can serve as a
 * titled group.
 */
using System.Collections.Generic;

namespace PELRINIA.Models
{
    public class PostersGroup : List<Poster>
    {
        public string CategoryTitle { get; set; }

        public PostersGroup(string categoryTitle, List<Poster> posters)
            : base(posters)
        {
            CategoryTitle = categoryTitle;
        }
    }



}
