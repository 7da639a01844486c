using System.Net.Http;
using Xunit;

// One app runs at a time in the process (Application.Current, the Android stand-in's loop).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELRINIA.Tests
{
    /// <summary>
    /// The stations' server stand-in that test.sh starts; the proxy settings reach it.
    /// </summary>
    static class Server
    {
        /// <summary>
        /// The latest Android build the server offers from now on; null goes back to the start's.
        /// </summary>
        public static void SetLatestVersion(string value)
        {
            using (var client = new HttpClient())
                client.GetStringAsync("http://server.stub/latest-version?value=" + value).Wait();
        }

        /// <summary>
        /// SOLBEREN's live list holds only these channel titles from now on; null gives the whole list.
        /// </summary>
        public static void SetSolberenChannels(params string[] titles)
        {
            using (var client = new HttpClient())
                client.GetStringAsync("http://server.stub/solberen-live?titles=" + (titles == null ? "" : string.Join(",", titles))).Wait();
        }
    }
}
