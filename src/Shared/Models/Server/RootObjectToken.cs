/*
 * Server reply model that adds a Token object to what CommonObjectServer carries.
 */
namespace Shared.Models.Server
{
    public class RootObjectToken : CommonObjectServer
    {
        public Token Token { get; set; }
    }
}
