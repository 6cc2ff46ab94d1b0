/*
 * Server reply whose Data is a list of URL strings, besides Success.
 */
using System.Collections.Generic;

namespace Shared.Models.Server
{
    public class ListURLVideo : CommonObjectServer
    {
        public List<string> Data { get; set; }
    }
}
