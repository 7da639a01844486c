/*
 * Wraps a single list of posters, read through its posters property.
 */
using System.Collections.Generic;

namespace PELRINIA.Models
{
    public class MyListsContent
    {
        public List<PostersList> posters { get; set; }
    }

}
