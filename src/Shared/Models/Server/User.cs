/*
 * User profile from the server: three name parts, a phone number and an email address.
 */
namespace Shared.Models.Server
{
    public class User
    {
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Patronymic { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }
}
