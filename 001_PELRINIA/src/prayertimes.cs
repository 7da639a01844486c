/*
 * Defines plain data classes shaped like a prayer-times JSON response, with nested objects for the
 * day's timings, the date, the location and the calculation method; nothing here fills or reads
 * them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PELRINIA;
using System.Net.Http;
using Newtonsoft.Json;

namespace PELRINIA
{
    public class prayertimes
    {
        public string code { get; set; }
        public string status { get; set; }
        /// <summary>
        /// Holds the day's times; offset below reuses the same Timings shape.
        /// </summary>
        public Data data { get; set; }
        public PrayerDate date { get; set; }
        public Meta meta { get; set; }
        public CalcMethode methode { get; set; }
        public string latitudeAdjestmentMethode { get; set; }
        public string midninghtMode { get; set; }
        public  string school { get; set; }
        public Timings offset { get; set; }
    }
    public class Data
    {
        public Timings timings { get; set; }
    }
    public class PrayerDate 
    {
        public string readable { get; set; }

        public string timestamp { get; set; }
    }
    /// <summary>
    /// Location is kept as numbers, while every time value in these classes stays an unparsed
    /// string.
    /// </summary>
    public class Meta
    {
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string timezone { get; set; }
    }
    public class CalcMethode 
    {

        public int id { get; set; }

        public string name { get; set; }

            public mParame parama { get; set; }
        }
    public class mParame 
    {
        public string Fajr { get; set; }
        public string Isha { get; set; }

    }
    /// <summary>
    /// Each time is a plain string, so callers must parse it themselves and decide how to treat a
    /// null or missing entry.
    /// </summary>
    public class Timings 
    {
        public string Fajr { get; set; }
        public string Sunrise { get; set; }
        public string Dhuhr { get; set; }
        public string Asr { get; set; }
        public string Sunset { get; set; }
        public string Maghrib { get; set; }
        public string Isha { get; set; }
        public string Imsak { get; set; }
        public string Midnight { get; set; }
    }

}
