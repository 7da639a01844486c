using System;
using System.Linq;
using System.Threading.Tasks;
using PELRINIA.Models;
using System.Net.Http;
using Newtonsoft.Json;

namespace PELRINIA.services
{
    public static class PostersService
    {
        /// <summary>
        /// The query is escaped into the path, so characters like ?, # or / stay part of it, and an
        /// empty query hits the bare SearchPoster path.
        /// </summary>
        public async static Task<SearchResult> searchPoster(string query)
        {
            HttpClientHandler clientHandler = new HttpClientHandler();

            // Pass the handler to httpclient(from you are calling api)
            HttpClient client = new HttpClient(clientHandler);

            var request = new HttpRequestMessage();
            request.RequestUri = new Uri("https://api.streamportal.example/api/Poster/SearchPoster/"+Uri.EscapeDataString(query));
            request.Method = HttpMethod.Get;

            request.Headers.Add("Accept", "*/*");
            request.Headers.Add("User-Agent", "Android");

            var response = await client.SendAsync(request);

            string json = await response.Content.ReadAsStringAsync();
            // A non-JSON error body throws here; an empty body returns null.
            return JsonConvert.DeserializeObject<SearchResult>(json);
        }
    }
}
