/*
 * Event data per apartment: Room repeats the location fields used in Data and Datum, and
 * DatumEvents pairs a Room with its event texts and an integer LastId.
 */
using System.Collections.Generic;

namespace Shared.Models.Server
{
    public class Room
    {
        public string RoomId { get; set; }
        public string TypeRoom { get; set; }
        public string House { get; set; }
        public string Section { get; set; }
        public string Floor { get; set; }
        public string Number { get; set; }
    }

    public class DatumEvents
    {
        public List<string> Events { get; set; }
        public int LastId { get; set; }
        public Room Room { get; set; }
    }
}
