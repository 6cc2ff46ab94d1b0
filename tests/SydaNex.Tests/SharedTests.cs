/*
 * Calls the shared client code directly, not through the phone, against the single server kept by
 * Env.Servers. It checks account calls, SCADA reads and writes, the local database and the event
 * feed. The tests share that server's State and the sign-in that AuthorizeHelper holds, so tests
 * that need credentials call SignIn first, and one test signs out on purpose. Tests that need a
 * lost connection point the proxy at Env.DeadPort and restore Env.Servers.Port in a finally block,
 * so a failed assertion still leaves later tests with a working server.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DalleVia.Helpers;
using SelreDex.Models;
using Shared.Models;
using Shared.Models.Local;
using Shared.Models.Video;
using Shared.WebService;
using SydaNex.Models;
using Xunit;

namespace SydaNex.Tests
{
    /// <summary>The account calls, the SCADA value, the database and the change log: Shared's code against the servers.</summary>
    public class SharedTests
    {
        /// <summary>
        /// All tests read and change this one shared server state, and they change it only under
        /// State.Locker.
        /// </summary>
        private readonly Servers.State State = Env.Servers.State;

        /// <summary>
        /// Signs in with the seeded account and checks that the stored token is an HTTP Basic
        /// credential, as later API calls need.
        /// </summary>
        private static async Task SignIn()
        {
            Assert.StartsWith("Basic ", (await AuthorizeHelper.Login(Servers.State.Email, Servers.State.Password)).Token);
        }

        [Fact]
        public async Task LoginAcceptsTheAccountRefusesAWrongPasswordAndTellsNoConnection()
        {
            var user = await Services.Login(Servers.State.Email, Servers.State.Password);
            Assert.Equal("Иван Петров", user.Name);
            Assert.StartsWith("Basic ", user.Token);
            // A wrong password gives null rather than a user with an error token.
            Assert.Null(await Services.Login(Servers.State.Email, "wrong"));
            Env.UseProxy(Env.DeadPort());
            try
            {
                // With the proxy on a dead port, both calls answer the sentinel "NotInternet"
                // instead of throwing.
                Assert.Equal("NotInternet", (await Services.Login(Servers.State.Email, Servers.State.Password)).Token);
                Assert.Equal("NotInternet", await Services.ForgetPassword("+79990001122"));
            }
            finally
            {
                Env.UseProxy(Env.Servers.Port);
            }
        }

        [Fact]
        public async Task ARegisteredAccountSignsInWithThePasswordSentToItsPhone()
        {
            // A random 7-digit suffix (1000000 to 9999999) keeps repeated runs from reusing a
            // phone already registered on the shared server.
            var phone = "+7999" + new Random().Next(1000000, 9999999);
            // The email is the phone without its leading '+', so it is unique as well.
            var email = phone.Substring(1) + "@example.org";
            Assert.Equal("Success", await Services.Register(phone, "Анна", email, null, null));
            Assert.Equal("Exists", await Services.Register(phone, "Анна", email, null, null));
            // The server's generated password is taken as the last space-separated word of the
            // most recent SMS.
            var password = State.Sms.Last().Split(' ').Last();
            Assert.Equal("Анна", (await Services.Login(email, password)).Name);

            Assert.Equal("Success", await Services.ForgetPassword(phone));
            // Resetting the password makes the old one fail, and the new one arrives in the next
            // SMS.
            Assert.Null(await Services.Login(email, password));
            Assert.Equal("Анна", (await Services.Login(email, State.Sms.Last().Split(' ').Last())).Name);
            // A phone with no account gives "NotFound".
            Assert.Equal("NotFound", await Services.ForgetPassword("+70000000000"));
        }

        [Fact]
        public async Task GetTokenAnswersATokenForThePhoneAndPasswordAndAnErrorOtherwise()
        {
            await SignIn();
            var phone = State.Accounts[0].Phone;
            // GetToken is synchronous and answers a pair: either a token or an error, never both
            // in these cases.
            var (token, error) = RequestServices.GetToken(phone, State.Accounts[0].Password);
            Assert.Null(error);
            Assert.True(token.Success);
            Assert.False(string.IsNullOrEmpty(token.Token.Value));
            (token, error) = RequestServices.GetToken(phone, "wrong");
            Assert.Null(token);
            // The error code is the string "401", not a number.
            Assert.Equal("401", error.ErrorCode);
        }

        [Fact]
        public async Task AnApiCallWithoutValidCredentialsGivesTheErrorFromTheBody()
        {
            // With no credentials, the error description comes from the server's response body.
            AuthorizeHelper.LogOut();
            var (data, error) = RequestServices.GetApartments();
            Assert.Null(data);
            Assert.Equal("Нет доступа: войдите снова", error.ErrorDescription);
            await SignIn();
            (data, error) = RequestServices.GetApartments();
            Assert.Null(error);
            // After signing in, the account's two rooms come back in this order.
            Assert.Equal(new[] { "room-12", "room-47" }, data.Data.Select(d => d.RoomId));
        }

        [Fact]
        public void ScadaCommandsChangeTheValuesThatAreReadBackNormalised()
        {
            // SetValue answers true when the server accepted the command, and GetValue reads the
            // light back as "0" or "1".
            Assert.True(ScadaService.SetValue(SetValueEnum.TurnOnLight));
            Assert.Equal("1", ScadaService.GetValue(GetValueEnum.Light));
            Assert.True(ScadaService.SetValue(SetValueEnum.TurnOffLight));
            Assert.Equal("0", ScadaService.GetValue(GetValueEnum.Light));
            // The server values are written directly under the lock, to test how the client
            // normalises what it reads.
            lock (State.Locker)
            {
                State.Set("Security", "true");
                State.Set("Leak2", "unknown");
                State.Set("MeterKWt", "1523.489");
            }
            // "true" reads as "1" and "unknown" as "0".
            Assert.Equal("1", ScadaService.GetValue(GetValueEnum.Security));
            Assert.Equal("0", ScadaService.GetValue(GetValueEnum.Leak2));
            // "1523.489" reads as "1523.4", so extra decimals are cut off, not rounded; rounding
            // would give "1523.5".
            Assert.Equal("1523.4", ScadaService.GetValue(GetValueEnum.MeterKWt));
            // GetAllValues applies the same normalisation to every field, and Temp keeps the
            // server's value of 22.5.
            var all = ScadaService.GetAllValues();
            Assert.Equal("1", all.Security);
            Assert.Equal("0", all.Leak2);
            Assert.Equal("1523.4", all.MeterKWt);
            Assert.Equal("22.5", all.Temp);
        }

        [Fact]
        public void ScadaCallsAnswerFalseAndZeroWithoutTheServer()
        {
            Env.UseProxy(Env.DeadPort());
            try
            {
                // Without a server, a write gives false, a single read gives "0" and the full read
                // gives null.
                Assert.False(ScadaService.SetValue(SetValueEnum.TurnOnLight));
                Assert.Equal("0", ScadaService.GetValue(GetValueEnum.Light));
                Assert.Null(ScadaService.GetAllValues());
            }
            finally
            {
                Env.UseProxy(Env.Servers.Port);
            }
        }

        [Fact]
        public void LogListsEachChangedValueWithItsOldAndNewValue()
        {
            // Only Light and Leak1 differ between the two snapshots, while Temp stays the same.
            var before = new ScadaValues { Temp = "22.5", Light = "0", Leak1 = "0" };
            var after = new ScadaValues { Temp = "22.5", Light = "1", Leak1 = "1" };
            var log = after.Log(before);
            // Each changed value gives one entry under its display label, in the order Light, then
            // Leak1.
            Assert.Equal(new[] { "Освещение", "Датчик протечки(вода)" }, log.Select(l => l.Key));
            Assert.All(log, l => Assert.Equal(("0", "1", "Квартира"), (l.PreviousValue, l.NextValue, l.TypeObject)));
            // Comparing a snapshot with itself gives an empty log.
            Assert.Empty(after.Log(after));
        }

        [Fact]
        public void TheDatabaseSavesUpdatesReadsAndDeletes()
        {
            // The common database and the Android database must behave the same, so each check
            // runs on both.
            foreach (var db in new[] { CommonDb.GetDb(), new LocalDbAndroid() })
            {
                // Clearing first removes rows left by earlier runs, since the ordering checks
                // below depend on them.
                db.DeleteAll<WidthCameraModel>();
                var item = new WidthCameraModel { Width = 640 };
                db.SaveItem(item);
                // Saving a new item gives it a nonzero Id.
                Assert.NotEqual(0, item.Id);
                item.Width = 1280;
                // Saving an item that already has an Id updates it and returns the same Id instead
                // of inserting a copy.
                Assert.Equal(item.Id, db.SaveItem(item));
                Assert.Equal(1280, db.GetItem<WidthCameraModel>(item.Id).Width);
                var second = new WidthCameraModel { Width = 360 };
                var id = db.SaveItem(second);
                Assert.Equal(second.Id, id);
                // Items come back in insertion order, and GetFirstItem returns the earliest one.
                Assert.Equal(new[] { 1280, 360 }, db.GetItems<WidthCameraModel>().Select(w => w.Width));
                Assert.Equal(1280, db.GetFirstItem<WidthCameraModel>().Width);
                // DeleteItem answers the number of rows removed, and afterwards GetItem gives
                // null.
                Assert.Equal(1, db.DeleteItem<WidthCameraModel>(item.Id));
                Assert.Null(db.GetItem<WidthCameraModel>(item.Id));
                db.DeleteAll<WidthCameraModel>();
                Assert.Empty(db.GetItems<WidthCameraModel>());
            }
        }

        [Fact]
        public async Task EventsAreAnsweredOnceAndTheLastIdsAreKeptPerRoom()
        {
            await SignIn();
            // Clearing the kept last-event ids makes the first GetEvents start from nothing.
            CommonDb.GetDb().DeleteAll<ClearEvents>();
            // This call's answer is thrown away: it takes up any events already on the server, so
            // only the toggles below remain.
            DataClient.GetEvents();
            lock (State.Locker)
            {
                // Setting the value to 0 and then 1 creates one leak event for the first room.
                State.Set("Leak1", "0");
                State.Set("Leak1", "1");
            }
            var events = DataClient.GetEvents().Data;
            Assert.Equal("room-12", Assert.Single(events).Room.RoomId);
            Assert.Equal("Сработал датчик протечки (вода)", Assert.Single(events.Single().Events));
            // Three more calls get nothing, so each event is answered only once.
            for (int i = 0; i < 3; i++)
                Assert.Empty(DataClient.GetEvents().Data);
            lock (State.Locker)
            {
                State.Set("Door", "0");
                State.Set("Door", "1");
            }
            // A new Door toggle is answered as a motion-sensor event, after the earlier event was
            // already taken.
            Assert.Equal("Сработал датчик движения", Assert.Single(DataClient.GetEvents().Data.Single().Events));
            var kept = Assert.Single(CommonDb.GetDb().GetItems<ClearEvents>());
            // The one kept row's last event id is expected to equal the number of events of the
            // first apartment.
            Assert.Equal(State.Accounts[0].Apartments[0].Events.Count, kept.LastEventId);
        }
    }
}
