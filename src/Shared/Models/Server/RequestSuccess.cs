/*
 * Reply that carries nothing but the inherited Success flag.
 */
namespace Shared.Models.Server
{
    public class RequestSuccess : CommonObjectServer
    {
    }
}
