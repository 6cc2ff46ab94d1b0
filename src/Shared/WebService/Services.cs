/*
 * Async wrappers over AuthSSOClient for login, registration and password reset. Each blocking
 * client call runs through Task.Run and writes its result into a captured local. Login maps the
 * client's string outcomes to a LocalUser or null.
 */
using System;
using System.Threading.Tasks;
using Shared.Models;
using Shared.WebService;

namespace Shared.WebService
{
	public static class Services
	{
	    public static async Task<LocalUser> Login(string email, string password)
	    {
            // Built without credentials; here it just turns email and password into a basic-auth
            // string.
            AuthSSOClient client = new AuthSSOClient(null);
            string basicAuth = null;
            await Task.Run(() => basicAuth = client.CreateBasicAuth(email, password));

            // The "NotInternet" result yields a user whose Name and Token both hold that value
            // instead of null.
            if (basicAuth == "NotInternet")
            {
                return new LocalUser
                {
                    DateTime = DateTime.Now,
                    Name = "NotInternet",
                    Token = "NotInternet"
                };
            }

            // Null or "Incorrect" leads to null. Otherwise a second client carries the auth
            // string, and a non-null user name becomes a LocalUser whose Token is that auth
            // string.
            if (basicAuth != null && basicAuth != "Incorrect")
            {
                client = new AuthSSOClient(basicAuth);

                string userName = null;
                await Task.Run(() => userName = client.GetUserName());

                if (userName != null)
                {
                    return new LocalUser
                    {
                        DateTime = DateTime.Now,
                        Name = userName,
                        Token = basicAuth
                    };
                }
            }

            return null;
        }

        public static async Task<string> Register(string phone, string name, string email, string facebookData, string vkData)
	    {
            string result = "NotInternet";

            var client = new AuthSSOClient();

	        // The client's string replaces the preset value; an exception from Register surfaces
	        // through the await.
	        await Task.Run(() => result = client.Register(phone, name, email, facebookData, vkData));

	        return result;
	    }

        public static async Task<string> ForgetPassword(string phone)
        {
            string result = "NotInternet";

            var client = new AuthSSOClient();

            await Task.Run(() => result = client.ForgetPassword(phone));

            return result;
        }
	}
}
