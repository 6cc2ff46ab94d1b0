/*
 * Server reply carrying one apartment's Data alongside the inherited Success flag.
 */
namespace Shared.Models.Server
{
    public class ApartmentData : CommonObjectServer
    {
        public Data Data { get; set; }
    }
}
