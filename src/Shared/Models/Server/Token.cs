/*
 * Wraps a single string Value as returned by the server.
 */
namespace Shared.Models.Server
{
    public class Token
    {
        public string Value { get; set; }
    }
}
