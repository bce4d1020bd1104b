/*
 * Wraps two kinds of storage behind async calls. Key-value strings live in the application's
 * Properties dictionary, which is persisted after each change. Server calls each build one
 * HttpRequestMessage and pass it to Send, which uses a single shared HttpClient, throws
 * HttpRequestException on a non-success status, and returns the response body as text.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZaldaTia.Models
{
    /// <summary>
    /// Stored values live in Application.Current.Properties; the server calls throw on a failure status.
    /// </summary>
    public class Connect
    {
        /// <summary>
        /// Static, so every Connect instance, even one made per call, sends through the same
        /// client.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        public async Task<string> GetData(string key)
        {
            await Task.Yield();
            // A missing key, or a stored value that is not a string, gives null.
            return Application.Current.Properties.TryGetValue(key, out object value) ? value as string : null;
        }

        public async Task SaveData(string key, string value)
        {
            Application.Current.Properties[key] = value;
            await Application.Current.SavePropertiesAsync();
        }

        public async Task DeleteData(string key)
        {
            Application.Current.Properties.Remove(key);
            await Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// GETs url, with data as its query string when data is not empty.
        /// </summary>
        public Task<string> DownloadData(string url, string data)
        {
            // Example: url ".../Main" with data "countryId=3" requests ".../Main?countryId=3".
            // Callers must escape the data themselves.
            return Send(new HttpRequestMessage(HttpMethod.Get, string.IsNullOrEmpty(data) ? url : url + "?" + data));
        }

        public Task<string> PostToServer(string url, string json)
        {
            return Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(json, Encoding.UTF8, "application/json") });
        }

        public Task<string> PostToServer(string url, MultipartFormDataContent data)
        {
            return Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = data });
        }

        public Task<string> PutToServer(string url, string json)
        {
            return Send(new HttpRequestMessage(HttpMethod.Put, url) { Content = new StringContent(json, Encoding.UTF8, "application/json") });
        }

        public Task<string> DeleteFromServer(string url)
        {
            return Send(new HttpRequestMessage(HttpMethod.Delete, url));
        }

        async Task<string> Send(HttpRequestMessage request)
        {
            // Disposing the response frees it once its body has been read.
            using (var response = await client.SendAsync(request))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
