/*
 * Apartment location entries from the server and the reply that lists them.
 */
using System.Collections.Generic;

namespace Shared.Models.Server
{
    public class Datum
    {
        public string RoomId { get; set; }
        public string TypeRoom { get; set; }
        public string House { get; set; }
        public string Section { get; set; }
        public string Floor { get; set; }
        public string Number { get; set; }

	    /// <summary>
	    /// Display text; for example House "5" and Number "12" give "5 кв. № 12".
	    /// </summary>
	    public override string ToString()
	    {
	        return $"{House} кв. № {Number}";
	    }
    }

    public class ListDatum : CommonObjectServer
    {
        public List<Datum> Data { get; set; }
    }
}
