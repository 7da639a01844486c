/*
 * Talks to the remote MyLists API, with each call building its own HttpClient and posting to a
 * fixed endpoint. CheckAdded and AddOrRemoveFromList send the same hand-built JSON body, filled
 * from the logged-in user record and the selected slide: token, user id, item id and type.
 * getContent sends no body and puts the user id in the URL instead. CheckAdded reduces the reply
 * to a bool, AddOrRemoveFromList hands the raw text back, and getContent deserializes it into
 * MyListsContent. No call depends on another having run first.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PELRINIA.Models;
using System.Net.Http;
using Newtonsoft.Json;

namespace PELRINIA.services
{
    public static class MyListService
    {
        public static MyListsContent addedList = new MyListsContent();

        public async static Task<bool> CheckAdded(LoggedInTable userdetails,Slide select)
        {
            HttpClientHandler clientHandler = new HttpClientHandler();

            // Pass the handler to httpclient(from you are calling api)
            HttpClient client = new HttpClient(clientHandler);

            var request = new HttpRequestMessage();
            request.RequestUri = new Uri("https://api.streamportal.example/api/MyLists/CheckMyList");
            request.Method = HttpMethod.Post;

            request.Headers.Add("Accept", "*/*");
            request.Headers.Add("User-Agent", "iPhone");
            // Example: token abc, LoggedInId 7, slide id 12 and type movie give {  "key": "abc",
            // "user": 7,  "id": 12,  "type": "movie"}. User and id go in unquoted, so they must
            // print as numbers for the JSON to be valid.
            string body = "{" +
                      "  \"key\": \"" + userdetails.token + "\"," +
                      "  \"user\": " + userdetails.LoggedInId.ToString() + "," +
                      "  \"id\": " + select.id.ToString() + "," +
                     "  \"type\": \"" + select.type + "\"" +
                      "}";
            var content = new StringContent(body, Encoding.UTF8, "application/json");
            request.Content = content;

            // SendAsync throws only on transport failures, not on error status codes, so the body
            // is read whatever the status.
            var response = await client.SendAsync(request);

            string json = await response.Content.ReadAsStringAsync();

            // Compares the body text, not the status code: only a body of exactly 200 gives true,
            // while 200 in quotes or an empty body gives false.
            if (json == "200")
            {

                return true;
            } else { 
                return false;
            }
        }
        /// <summary>
        /// Sends the same four fields to AddMyList and returns the body unparsed, so callers must
        /// interpret the server's text themselves.
        /// </summary>
        public async static Task<string> AddOrRemoveFromList(LoggedInTable userdetails, Slide select)
        {

            HttpClientHandler clientHandler = new HttpClientHandler();

            // Pass the handler to httpclient(from you are calling api)
            HttpClient client = new HttpClient(clientHandler);

            var request = new HttpRequestMessage();
            request.RequestUri = new Uri("https://api.streamportal.example/api/MyLists/AddMyList");
            request.Method = HttpMethod.Post;

            request.Headers.Add("Accept", "*/*");
            request.Headers.Add("User-Agent", "iPhone");
            string body = "{" +
                      "\"key\": \"" + userdetails.token + "\"," +
                      "  \"user\": " + userdetails.LoggedInId.ToString() + "," +
                      "  \"id\": " + select.id.ToString() + "," +
                     "  \"type\": \"" + select.type + "\"" +
                      "}";
            var content = new StringContent(body, Encoding.UTF8, "application/json");
            request.Content = content;
            Console.WriteLine("------------------------------------------");
            Console.WriteLine("user: " + userdetails.LoggedInId.ToString() + ", id: " + select.id.ToString() + ", type: " + select.type);
            Console.WriteLine("------------------------------------------");
            var response = await client.SendAsync(request);

            return await response.Content.ReadAsStringAsync();
        }

        public async static Task<MyListsContent> getContent(int userid,string userkey)
        {
            // For user 42 the path ends in GetAllMyLists/42/0/. JsonConvert returns null for an
            // empty body, so callers can get null back.
            string uri = "https://api.streamportal.example/api/MyLists/GetAllMyLists/"+ userid.ToString() +"/0/";
            HttpClientHandler clientHandler = new HttpClientHandler();

            // Pass the handler to httpclient(from you are calling api)
            HttpClient client = new HttpClient(clientHandler);

            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(uri);
            request.Method = HttpMethod.Post;

            request.Headers.Add("Accept", "*/*");
            request.Headers.Add("User-Agent", "iPhone");

            var response = await client.SendAsync(request);

            string json = await response.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<MyListsContent>(json);
        }
    }
}
