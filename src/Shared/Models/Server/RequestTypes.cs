/*
 * An integer Id paired with a Title, as sent by the server.
 */
namespace Shared.Models.Server
{
    public class RequestTypes
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
