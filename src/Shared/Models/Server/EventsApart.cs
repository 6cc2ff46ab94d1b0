/*
 * Server reply holding a list of DatumEvents, one per apartment, plus Success.
 */
using System.Collections.Generic;

namespace Shared.Models.Server
{
    public class EventsApart : CommonObjectServer
    {
        public List<DatumEvents> Data { get; set; }
    }
}
