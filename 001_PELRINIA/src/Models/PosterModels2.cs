/*
 * Defines two poster shapes: PosterList, a flat record, and PostersList, which has the same fields
 * plus country, genre, trailer and source collections. They differ in nullability: PostersList has
 * non-null imdb and rating but a nullable expirydate, while PosterList has nullable scores and a
 * non-null expirydate.
 */
using System;
using System.Collections.Generic;

namespace PELRINIA.Models
{
    public class PosterList
    {
        public int id { get; set; }
        public string title { get; set; }
        public string keywords { get; set; }
        public string Label { get; set; }
        public string SubLabel { get; set; }
        public string skipIntro { get; set; }
        public string skipCast { get; set; }
        public string type { get; set; }
        public string description { get; set; }
        public int? year { get; set; }
        public decimal? imdb { get; set; }
        public decimal? rating { get; set; }
        public string duration { get; set; }
        public string downloadAs { get; set; }
        public bool comment { get; set; }
        public string playas { get; set; }
        public string classification { get; set; }
        public string image { get; set; }
        public string cover { get; set; }
        /// <summary>
        /// Not nullable, so a record whose date is never set holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime expirydate { get; set; }
        public int? views { get; set; }
    }

    /// <summary>
    /// Wraps one country name so the available countries can be held as a collection of objects.
    /// </summary>
    public class availCountry
    {
        public string Country { get; set; }
    }



    public class PostersList
    {
        public int id { get; set; }
        public string title { get; set; }
        public string keywords { get; set; }
        public string Label { get; set; }
        public string skipIntro { get; set; }
        public string skipCast { get; set; }
        public string SubLabel { get; set; }
        public string type { get; set; }
        public string description { get; set; }
        public int? year { get; set; }
        /// <summary>
        /// A plain decimal here, so a missing score reads as 0 rather than null, unlike in
        /// PosterList.
        /// </summary>
        public decimal imdb { get; set; }
        public decimal rating { get; set; }
        public string duration { get; set; }
        public string downloadAs { get; set; }
        public bool comment { get; set; }
        public string playas { get; set; }
        public string classification { get; set; }
        public string image { get; set; }
        public string cover { get; set; }
        public DateTime? expirydate { get; set; }
        public int? views { get; set; }
        /// <summary>
        /// These collections are declared as interfaces and stay null until assigned.
        /// </summary>
        public ICollection<availCountry> country { get; set; }
        public ICollection<Genre> genres { get; set; }
        public ICollection<Trailer> trailer { get; set; }
        public ICollection<Source> sources { get; set; }
    }
}
