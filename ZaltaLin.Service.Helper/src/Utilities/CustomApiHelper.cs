/*
 * Builds one HTTP request from its arguments and sends it through a single HttpClient that every
 * call shares. It returns the response body as text whatever the status code. Instance is a shared
 * object, but SendAsync keeps no state of its own.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ZaltaLin.Service.Helper.Utilities
{
    /// <summary>
    /// Sends one request to an external API and returns the response body.
    /// </summary>
    public class CustomApiHelper
    {
        public static CustomApiHelper Instance { get; } = new CustomApiHelper();

        private static readonly HttpClient Client = new HttpClient();

        public async Task<string> SendAsync(string apiName, string url, string method, object body, string token, string contentType, string username, string password, string authenticationType)
        {
            // method is upper-cased, so "post" and "POST" give the same verb.
            var request = new HttpRequestMessage(new HttpMethod(method.ToUpper()), url);
            if (body != null)
            {
                // A string body is sent as given, and any other object is serialized to JSON
                // first, e.g. new { id = 3 } becomes {"id":3}; an empty contentType falls back to
                // application/json.
                var text = body as string ?? JsonConvert.SerializeObject(body);
                request.Content = new StringContent(text, Encoding.UTF8, string.IsNullOrEmpty(contentType) ? "application/json" : contentType);
            }
            // A token wins: Basic credentials are used only when token is null or empty and
            // authenticationType equals "Basic" in any letter case.
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            else if (string.Equals(authenticationType, "Basic", StringComparison.OrdinalIgnoreCase))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password)));
            }
            using (var response = await Client.SendAsync(request))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
