/*
 * Synchronous client for the authorization server's Account actions: credential check, user name
 * lookup, registration and password reset. Every action goes through Send, which returns the HTTP
 * status with the body text, or a null status when the connection fails or times out; most public
 * methods map that null status to the "NotInternet" marker.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Shared.WebService
{
    /// <summary>
    /// Клиент сервера авторизации.
    /// </summary>
    public class AuthSSOClient
    {
        public const string WebUrl = "http://sso.production.example/api/Account/";

        private readonly string _basicAuth;

        /// <summary>
        /// Only GetUserName uses the stored header; CreateBasicAuth builds its own and the POST
        /// actions send none.
        /// </summary>
        public AuthSSOClient(string basicAuth = null)
        {
            _basicAuth = basicAuth;
        }

        /// <summary>
        /// Заголовок Basic, если сервер принял e-mail и пароль, "Incorrect", если отказал, "NotInternet", если недоступен.
        /// </summary>
        public string CreateBasicAuth(string email, string password)
        {
            var basicAuth = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(email + ":" + password));
            var (status, _) = Send(HttpMethod.Get, "Check", null, basicAuth);
            if (status == null)
            {
                return "NotInternet";
            }

            // Any status other than 200, not just 401, is reported as "Incorrect".
            return status == HttpStatusCode.OK ? basicAuth : "Incorrect";
        }

        public string GetUserName()
        {
            var (status, answer) = Send(HttpMethod.Get, "UserName", null, _basicAuth);
            // An unreachable server and a refused header both give null here.
            return status == HttpStatusCode.OK ? answer : null;
        }

        public string Register(string phone, string name, string email, string facebookData, string vkData)
        {
            var (status, answer) = Send(HttpMethod.Post, "Register", new { phone, name, email, facebookData, vkData }, null);
            // The body is returned whatever the status, so error text from the server reaches the
            // caller as if it were a result.
            return status == null ? "NotInternet" : answer;
        }

        public string ForgetPassword(string phone)
        {
            var (status, answer) = Send(HttpMethod.Post, "ForgetPassword", new { phone }, null);
            return status == null ? "NotInternet" : answer;
        }

        private static (HttpStatusCode?, string) Send(HttpMethod method, string action, object body, string basicAuth)
        {
            var request = new HttpRequestMessage(method, WebUrl + action);
            if (basicAuth != null)
            {
                request.Headers.TryAddWithoutValidation("Authorization", basicAuth);
            }

            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }

            try
            {
                using (var client = new System.Net.Http.HttpClient())
                using (var response = client.Send(request))
                {
                    return (response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // Only connection failures and timeouts land here; other exceptions reach the
                // caller.
                return (null, null);
            }
        }
    }
}
