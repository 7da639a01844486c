/*
 * Reads and writes the user's continue-watching list over HTTP. getCWContent fetches the list for
 * the first stored user, and AddContinueWatch posts one episode's position. The two calls take the
 * user's id from different places, the stored users and LoggedInDetails.id, and go to different
 * hosts. Each call creates its own HttpClient.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PELRINIA.Models;

namespace PELRINIA.services
{
    /// <summary>
    /// The continue-watching endpoints the players and Home call, for the signed-in user in
    /// LoggedInDetails.
    /// </summary>
    public static class ContinueWatchService
    {
        public async static Task<List<ContinueWatchingDTO>> getCWContent()
        {
            var users = await UserService.GetUsers();
            // With no stored user, no request is made and an empty list comes back.
            if (users.Count == 0)
            {
                return new List<ContinueWatchingDTO>();
            }
            HttpClient client = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri("https://www.streamhub.example/api/ContinueWatching/GetWatchList/" + users[0].LoggedInId.ToString());
            request.Method = HttpMethod.Get;
            request.Headers.Add("Accept", "*/*");
            var response = await client.SendAsync(request);
            string json = await response.Content.ReadAsStringAsync();
            // An empty or "null" body deserializes to null, which becomes an empty list, so
            // callers get a list rather than null.
            return JsonConvert.DeserializeObject<List<ContinueWatchingDTO>>(json) ?? new List<ContinueWatchingDTO>();
        }

        /// <summary>
        /// Sends the position like the players' AddWatching request and returns the response body.
        /// </summary>
        public async static Task<string> AddContinueWatch(PostersList poster, Season season, Episode episode, string currentTime)
        {
            HttpClient client = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri("https://www.media-portal.example/api/ContinueWatching/AddWatching");
            request.Method = HttpMethod.Post;
            request.Headers.Add("Accept", "*/*");
            // Names and ids are both sent for the poster, season and episode; currentTime is
            // passed on unchanged as the caller's string.
            var body = new
            {
                id = 0,
                userId = LoggedInDetails.id,
                posterName = poster.title,
                poster = poster.id,
                seasonName = season.Title,
                season = season.Id,
                episodeName = episode.Title,
                episode = episode.Id,
                episodeImage = episode.Image,
                currentTime = currentTime
            };
            request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = await client.SendAsync(request);
            // The status code is not read; whatever body comes back is returned as is.
            return await response.Content.ReadAsStringAsync();
        }
    }
}
