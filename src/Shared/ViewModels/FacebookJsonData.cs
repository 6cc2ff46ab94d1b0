/*
 * Profile reply with a name and an id, settable through a constructor or property by property.
 */
namespace Shared.ViewModels
{
    public class FacebookJsonData
    {
        public string Name { get; set; }
        public string Id { get; set; }

        public FacebookJsonData()
        {
        }

        public FacebookJsonData(string name, string id)
        {
            Name = name;
            Id = id;
        }
    }
}
