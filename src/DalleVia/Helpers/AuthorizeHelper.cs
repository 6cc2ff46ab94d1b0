using System.Threading.Tasks;
using SelreDex.Models;
using Shared.Models;
using Shared.WebService;

namespace DalleVia.Helpers
{
    public static class AuthorizeHelper
    {
        public static LocalUser GetCurrentUser()
        {
            return CommonDb.GetDb().GetFirstItem<LocalUser>();
        }

        public static void LogOut()
        {
            CommonDb.GetDb().DeleteAll<LocalUser>();
        }

        /// <summary>
        /// Вход на сервере; принятый пользователь сохраняется вместе с введённым e-mail.
        /// null - сервер отказал, Token "NotInternet" - сервер недоступен.
        /// </summary>
        public static async Task<LocalUser> Login(string email, string password)
        {
            var user = await Services.Login(email, password);
            if (user != null && user.Token != "NotInternet")
            {
                user.Email = email;
                LogOut();
                CommonDb.GetDb().SaveItem(user);
            }

            return user;
        }
    }
}
