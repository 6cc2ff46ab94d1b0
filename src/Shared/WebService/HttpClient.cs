/*
 * Generic JSON client for the API server. GetData puts a parameter object's public properties into
 * the query string, and PostData sends its body as JSON. Send adds the stored token, runs either
 * request synchronously and deserializes a successful body into T; otherwise it prefers the
 * server's own Error over one built from the status.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SelreDex.Models;
using Shared.Models;

namespace Shared.WebService
{
    /// <summary>
    /// Клиент API: ответ сервера, или ошибка из тела ответа, или (null, null), когда сервер недоступен.
    /// </summary>
    public class HttpClient
    {
        public const string WebUrl = "http://api.production.example/api/";

        public (T, Error) GetData<T>(string method, object parameters = null)
        {
            var query = new StringBuilder();
            if (parameters != null)
            {
                foreach (var property in parameters.GetType().GetProperties())
                {
                    WSRequestEncode.AddParametr(query, property.Name, property.GetValue(parameters)?.ToString());
                }
            }

            // Trimming the leading slash makes "/events" and "events" alike, both giving
            // ".../api/events"; the "?" is added only when some parameter was written.
            var url = WebUrl + method.TrimStart('/') + (query.Length > 0 ? "?" + query : "");
            return Send<T>(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public (T, Error) PostData<T>(string method, object body)
        {
            return Send<T>(new HttpRequestMessage(HttpMethod.Post, WebUrl + method.TrimStart('/'))
            {
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            });
        }

        private static (T, Error) Send<T>(HttpRequestMessage request)
        {
            // Read from the database on every request, so a login or logout applies to the next
            // call; the token is the whole Authorization value, with no scheme added.
            var token = CommonDb.GetDb().GetFirstItem<LocalUser>()?.Token;
            if (token != null)
            {
                request.Headers.TryAddWithoutValidation("Authorization", token);
            }

            try
            {
                using (var client = new System.Net.Http.HttpClient())
                using (var response = client.Send(request))
                {
                    var text = response.Content.ReadAsStringAsync().Result;
                    if (response.IsSuccessStatusCode)
                    {
                        return (JsonConvert.DeserializeObject<T>(text), null);
                    }

                    // A body that is not JSON leaves error null instead of throwing, and an Error
                    // without an ErrorDescription is replaced as well.
                    Error error = null;
                    try
                    {
                        error = JsonConvert.DeserializeObject<Error>(text);
                    }
                    catch (JsonException)
                    {
                    }

                    // Example: a 404 with a non-JSON body gives ErrorCode "404" and the reason
                    // phrase, such as "Not Found", as ErrorDescription.
                    return (default(T), error?.ErrorDescription != null ? error : new Error
                    {
                        ErrorCode = ((int)response.StatusCode).ToString(),
                        ErrorDescription = response.ReasonPhrase
                    });
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                Console.WriteLine($"{request.RequestUri} error {ex.Message}");
                return (default(T), null);
            }
        }
    }
}
