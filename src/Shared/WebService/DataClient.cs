/*
 * Wraps server calls for the UI layer. A failed or empty video-link request becomes a call to the
 * supplied error callback and a null result. The events fetch also keeps the local ClearEvents
 * table in step with the server: events are requested using the rooms and last ids stored in that
 * table, and the table is then rewritten under a shared lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Shared.Models;
using Shared.Models.Local;
using SelreDex.Models;
using Shared.Models.Server;
using Shared.Helpers;

namespace Shared.WebService
{
    public static class DataClient
    {
        /// <summary>
        /// Serializes GetEvents so that one caller's read, delete and re-save of ClearEvents cannot
        /// interleave with another's.
        /// </summary>
        static readonly object Locker = new object();

        public static List<string> GetListURLFromVideo(Action<string, string> errorAction)
        {
            var (videos, error) = RequestServices.GetListURLVideo();

            if (error != null)
            {
                // A failed request shows the server's own description; a response without Data
                // gets the common error text below.
                errorAction(WSString.Error, error.ErrorDescription);
                return null;
            }

            if (videos?.Data != null)
            {
                return videos.Data;
            }

            errorAction(WSString.Error, WSString.ErrorCommon);
            return null;
        }

        public static EventsApart GetEvents()
        {
            lock (Locker)
            {
                var (events, error) = RequestServices.GetEvents();

                // The error value is not inspected: whenever no events come back, the stored table
                // is left untouched and an empty EventsApart is returned.
                if (events == null)
                {
                    return new EventsApart();
                }

                try
                {
                    var list = CommonDb.GetDb().GetItems<ClearEvents>();
                    List<ClearEvents> dbEvents = list?.ToList(); // из базы

                    List<ClearEvents> newEvents = new List<ClearEvents>(); // вернул с сервера  

                    List<ClearEvents> newClears = new List<ClearEvents>(); // новые айдишники добавляем в чистые

                    foreach (DatumEvents o in events?.Data)
                    {
                        newEvents.Add(new ClearEvents { RoomId = o.Room.RoomId, LastEventId = o.LastId });
                    }

                    // Rooms stored locally but absent from this response survive with their stored
                    // LastEventId, so stored A:5 and B:3 with server A:8 give A:8 and B:3.
                    foreach (var item in dbEvents)
                    {
                        var itemNew = newEvents?.Where(t => t.RoomId == item.RoomId); // сравниваем базу 
                        if (!itemNew.Any())
                        {
                            newClears.Add(new ClearEvents { RoomId = item.RoomId, LastEventId = item.LastEventId }); // добавили в новый список события чистые 
                        }
                    }

                    foreach (ClearEvents newClear in newClears)
                    {
                        newEvents.Add(new ClearEvents { RoomId = newClear.RoomId, LastEventId = newClear.LastEventId }); // добавили в новый список события чистые 
                    }

                    // The table is replaced wholesale by the merged list rather than updated row
                    // by row.
                    CommonDb.GetDb().DeleteAll<ClearEvents>();

                    foreach (var newEvent in newEvents)
                    {
                        CommonDb.GetDb().SaveItem(newEvent);
                    }
                }
                catch (Exception ex)
                {
                    // A failure during the merge is only logged, and the server result is still
                    // returned, though the table may be partly rewritten.
                    Console.WriteLine("ex " + ex);
                }

                return events;
            }
        }
    }
}
