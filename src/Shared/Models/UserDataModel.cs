/*
 * Locally stored row holding apartment and apartment-type data as plain strings.
 */
namespace Shared.Models
{
    public class UserDataModel : Entity
    {
        public string Apartments { get; set; }
        public string ApartmentsTypes { get; set; }
    }
}
