/*
 * JSON model of a profile reply: a Response array of ResponseVkontacte entries plus Email and Id.
 * One constructor sets all three, and the parameterless one leaves them null.
 */
namespace Shared.ViewModels.FromServer
{
    public class VkontakteJsonModel
    {
        public ResponseVkontacte[] Response { get; set; }
        public string Email { get; set; }
        public string Id { get; set; }

        public VkontakteJsonModel()
        { }

        public VkontakteJsonModel(ResponseVkontacte[] responce, string email, string id)
        {
            Response = responce;
            Email = email;
            Id = id;
        }
    }

    /// <summary>
    /// One profile entry: uid, first and last names, two phone numbers and Photo_200, all strings;
    /// the six-argument constructor copies its arguments in order.
    /// </summary>
    public class ResponseVkontacte
    {
        public string uid { get; set; }
        public string First_name { get; set; }
        public string Last_name { get; set; }
        public string Mobile_phone { get; set; }
        public string Home_phone { get; set; }
        public string Photo_200 { get; set; }

        public ResponseVkontacte()
        {

        }

        public ResponseVkontacte(string uid, string first_name, string last_name, string mobile_phone, string home_phone, string photo_200)
        {
            this.uid = uid;
            this.First_name = first_name;
            this.Last_name = last_name;
            this.Mobile_phone = mobile_phone;
            this.Home_phone = home_phone;
            this.Photo_200 = photo_200;
        }
    }
}
