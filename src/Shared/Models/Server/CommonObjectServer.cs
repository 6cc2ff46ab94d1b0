/*
 * Base of the server reply types, giving each one a Success flag.
 */
namespace Shared.Models.Server
{
    public class CommonObjectServer
    {
        public bool Success { get; set; }
    }
}
