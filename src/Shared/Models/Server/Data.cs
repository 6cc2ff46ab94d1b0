/*
 * Apartment details from the server: location fields held as strings, a list of meter Counters and
 * a nullable Temperature.
 */
using System.Collections.Generic;

namespace Shared.Models.Server
{
    public class Data
    {
        public string RoomId { get; set; }
        public string TypeRoom { get; set; }
        public string House { get; set; }
        public string Section { get; set; }
        public string Floor { get; set; }
        public string Number { get; set; }

        public List<Counter> Counters { get; set; }
        public double? Temperature { get; set; }
    }
}
