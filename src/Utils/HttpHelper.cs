/*
 * Static helpers run JSON requests on an HttpClient the caller supplies and keep no state between
 * calls: Get turns a successful body into T, while Post and Put send a serialized payload and
 * report the outcome as a ServiceResponse.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using EvvoTia.Models;

namespace EvvoTia.Utils
{
    public class HttpHelper
    {
        /// <summary>
        /// On a non-success status the body is dropped and default(T) is returned, which looks the
        /// same as a successful body of JSON null.
        /// </summary>
        public static async Task<T> Get<T>( HttpClient httpClient, string url)
        {
            var response = await httpClient.GetAsync(url);
            var result = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(result);
        }

        /// <summary>
        /// Success sets Result to 1 and puts the raw body in Payload. Failure leaves Result unset
        /// and puts the status name and body in Message, so a 404 with body "gone" yields "Status
        /// code: NotFound message: gone".
        /// </summary>
        public static async Task<ServiceResponse> Post<T>(HttpClient httpClient, string url, T payload)
        {
            var content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync(url, content);

            var result = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
            {
                return new ServiceResponse() {  Message = $"Status code: {response.StatusCode} message: {result}" };
            }
            return new ServiceResponse() { Result = 1, Payload = result };
        }

        public static async Task<ServiceResponse> Put<T>(HttpClient httpClient, string url, T payload)
        {
            // Uses System.Text.Json rather than Json.NET as Post does, so Json.NET attributes on
            // the payload type have no effect here.
            var content = new StringContent(System.Text.Json.JsonSerializer.Serialize(payload), Encoding.UTF8, "application/json");
            var response = await httpClient.PutAsync(url, content);

            var result = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
            {
                return new ServiceResponse() { Message = $"Status code: {response.StatusCode} message: {result}" };
            }
            return new ServiceResponse() { Result = 1, Payload = result };
        }
    }
}
