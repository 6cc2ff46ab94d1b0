/*
 * Holds constant strings for a Facebook OAuth login: the client id, the authorize address and the
 * redirect address.
 */
namespace Shared.Helpers
{
    public static class FacebookAuthHelper
    {
        public const string ClientId = "YOUR_FACEBOOK_APP_ID";

        public const string AuthorizeUrl = "https://m.facebook.com/dialog/oauth/";

        public const string RedirectUrl = "http://www.facebook.com/connect/login_success.html";
    }
}
