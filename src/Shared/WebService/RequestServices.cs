/*
 * Thin wrappers over the server API. Each method creates its own HttpClient and returns the
 * (result, Error) pair from the GetData or PostData helper for one endpoint, with any parameters
 * passed as an anonymous object. GetEvents alone reads local state, the ClearEvents table, to tell
 * the server which events each room has already seen.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Models.Server;
using Shared.Models;
using Shared.Models.Local;
using SelreDex.Models;

namespace Shared.WebService
{
    public static class RequestServices
    {
        public static (RootObjectToken RootObject, Error Error) GetToken(string phone, string password)
        {
            HttpClient client = new HttpClient();
            return client.PostData<RootObjectToken>("Login/gettoken", new { phone, password });
        }

        /// <summary>
        /// Список квартир 
        /// </summary>
        public static (ListDatum Data, Error Error) GetApartments()
        {
            HttpClient client = new HttpClient();
            return client.GetData<ListDatum>($"ApiUserData/GetApartments");
        }

        /// <summary>
        /// Список типов заявок
        /// </summary>
        public static (List<RequestTypes> RequestTypes, Error Error) GetTypeRequest()
        {
            HttpClient client = new HttpClient();
            return client.GetData<List<RequestTypes>>($"ApiUserData/GetRequestTypes");
        }

        public static (RequestSuccess Data, Error Error) SendRequest(string roomId, int typeId, string text)
        {
            HttpClient client = new HttpClient();
            return client.PostData<RequestSuccess>("ApiUserData/SendRequest", new { roomId, typeId, text });
        }

        public static (ApartmentData ApartmentData, Error Error) GetApartmentData(string roomId)
        {
            HttpClient client = new HttpClient();
            return client.GetData<ApartmentData>($"ApiUserData/GetApartmentData", new { roomId });
        }

        public static (EventsApart Data, Error Error) GetEvents()
        {
            // A null list is treated as an empty table.
            var list = CommonDb.GetDb().GetItems<ClearEvents>();
            var dbEvents = list?.ToList() ?? new List<ClearEvents>();

            if (dbEvents.Count > 0)
            {
                // Builds one "room:lastId," entry per stored row, keeping the trailing comma, so
                // rows 12:40 and 15:7 give "12:40,15:7,".
                string roomIds = string.Concat(dbEvents.Select(o => o.RoomId + ":" + o.LastEventId + ","));

                HttpClient client = new HttpClient();
                return client.GetData<EventsApart>($"ApiUserData/GetEvents", new { roomIds });
            }
            else
            {
                // With nothing stored, the endpoint is called without roomIds.
                HttpClient client = new HttpClient();
                return client.GetData<EventsApart>($"ApiUserData/GetEvents");
            }
        }

        public static (ListURLVideo Data, Error Error) GetListURLVideo()
        {
            HttpClient client = new HttpClient();
            return client.GetData<ListURLVideo>("/ApiUserData/GetVideoLinks");
        }
    }
}
