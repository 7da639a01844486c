/*
 * Describes a playable source with its quality, size, kind and URL, and a season holding its
 * episodes.
 */
using System;
using System.Collections.Generic;

namespace PELRINIA.Models
{
    public class Source
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Quality { get; set; }
        public string Size { get; set; }
        public string Kind { get; set; }
        public string Premium { get; set; }
        /// <summary>
        /// External is a bool while Premium is a string, so callers must test the two differently.
        /// </summary>
        public bool External { get; set; }
        public string Type { get; set; }
        public string Url { get; set; }
    }

    public class Season
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public List<Episode> Episodes { get; set; }
    }

}
