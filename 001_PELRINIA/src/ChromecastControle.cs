/*
 * Keeps Google Cast state in static properties that any code can read or replace; the class itself
 * never sets, checks or links them.
 */
using System.Collections.Generic;
 
using GoogleCast;
using GoogleCast.Models.Media;
 
using GoogleCast.Channels;
 
namespace PELRINIA
{
    public static class ChromecastControle
    {
        public static IMediaChannel mediaChannel { get; set; }
        public static MediaStatus mediaStatus { get; set; }
        public static IReceiver SelectedCastDevice { get; set; }
 
        /// <summary>
        /// A plain flag, not derived from SelectedCastDevice or mediaStatus, so callers must keep
        /// it in step.
        /// </summary>
        public static bool IsCasting { get; set; }
 
        public static Sender sender { get; set; }
        public static IEnumerable<IReceiver> receivers { get; set; }
         
      
        
      
    }
}
