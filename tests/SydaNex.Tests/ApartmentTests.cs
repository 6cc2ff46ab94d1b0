/*
 * Each test starts its own servers and a Phone that runs the device program against them, then
 * signs in. It then mixes device commands with SCADA changes made directly on servers.State, and
 * asserts on the text screens the device prints and on the SCADA values its taps leave. Screens
 * are read as plain strings, and Row picks a line by where it sits under a view id. Every State
 * change goes through Set, so it happens under State.Locker.
 */
using System.Linq;
using Xunit;

namespace SydaNex.Tests
{
    /// <summary>The apartment tab, the apartment screen and the change log, on the device.</summary>
    public class ApartmentTests
    {
        /// <summary>
        /// Returns the line two below the first line that contains "#" + id, trimmed. For a switch
        /// id, that is the child view whose gravity shows the switch position. Trim keeps the
        /// leading "│" because it is not white space, which is why the expected strings start with
        /// it. An id that is a prefix of another id matches whichever line comes first. First
        /// throws if the id is missing or sits too near the end of the screen.
        /// </summary>
        private static string Row(string screen, string id) =>
            screen.Split('\n').SkipWhile(l => !l.Contains("#" + id)).Skip(2).First().Trim();

        /// <summary>
        /// State.Set changes plain dictionaries and lists and may add an apartment event, so the
        /// change is made while holding the shared State.Locker.
        /// </summary>
        private static void Set(Servers.Servers servers, string name, string value)
        {
            lock (servers.State.Locker)
                servers.State.Set(name, value);
        }

        [Fact]
        public void TheTabFollowsTheScadaValuesAndSendsEachSwitchCommand()
        {
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                phone.SignIn();
                // The values come from State's SCADA table. "22.537" shows as "22.5", and the
                // meters keep one decimal by cutting rather than rounding: "1523.48" gives
                // "1523.4".
                var screen = phone.Run("tap ApartmentLayout", "wait 300");
                Assert.Contains("TextView #temp \"22.5\"", screen);
                Assert.Contains("TextView #electricCounter \"1523.4 кВтч\"", screen);
                Assert.Contains("TextView #hvsCounter \"245.3 м3\"", screen);
                Assert.Contains("TextView #gvsCounter \"118.0 м3\"", screen);
                Assert.Contains("TextView #warmCounter \"12.7 Гкал\"", screen);
                Assert.Contains("Button #chechWater \"В порядке\" bg=tv_green", screen);
                // Light starts at "0" and shows Right, while Outlet starts at "1" and shows Left.
                // The same mapping is checked for the alarm after the taps.
                Assert.Equal("│           View #view gravity=Right", Row(screen, "light"));
                Assert.Equal("│           View #view gravity=Left", Row(screen, "outlet"));

                // Each entry is the view to tap, the SCADA key it must change and the value
                // expected right after the tap. The entries start from State's values (Light "0",
                // Outlet "1", the valves "1"), so each switch is driven both ways.
                var taps = new[]
                {
                    ("light", "Light", "1"), ("light", "Light", "0"), ("outlet", "Outlet", "0"), ("outlet", "Outlet", "1"),
                    ("alarm", "Security", "1"), ("warmValve", "ValveHeating", "0"), ("warmValve", "ValveHeating", "1"),
                    ("slideViewValveHvs", "ValveHVS", "0"), ("slideViewValveHvs", "ValveHVS", "1"),
                    ("slideViewValveGvs", "ValveGVS", "0"), ("slideViewValveGvs", "ValveGVS", "1")
                };
                foreach (var (id, name, value) in taps)
                {
                    phone.Run("tap " + id);
                    // The id is put into both tuples so that a failing tap is named in the
                    // assertion message.
                    Assert.Equal((id, value), (id, servers.State.Scada[name]));
                }
                // The alarm tap set Security to "1", so after the wait the alarm row shows Left.
                // Light, last set to "0", is back on Right.
                Assert.Contains("│           View #view gravity=Left", Row(phone.Run("wait 6000"), "alarm"));
                Assert.Equal("│           View #view gravity=Right", Row(phone.Screen, "light"));

                // The values after the all-off tap are the ones State.Command gives for 0:
                // BtnOnOff "1" and the valves, light and outlet "0".
                phone.Run("tap textAllOffButton");
                Assert.Equal(("1", "0"), (servers.State.Scada["BtnOnOff"], servers.State.Scada["Outlet"]));
                screen = phone.Run("wait 6000");
                Assert.Contains("TextView #textAllOff \"Полное\\nвключение\"", screen);
                Assert.Contains("Button #textAllOffButton \"Выкл\" bg=rez_curll_red", screen);
                // The second tap, made once the screen shows the turn-on label and the red button,
                // gives the reverse: BtnOnOff "0" and the switches back at "1".
                phone.Run("tap textAllOffButton");
                Assert.Equal(("0", "1", "1"), (servers.State.Scada["BtnOnOff"], servers.State.Scada["Outlet"], servers.State.Scada["Light"]));
            }
        }

        [Fact]
        public void SensorsShowToastsAndEveryChangeButTemperatureAndMetersIsLogged()
        {
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                phone.SignIn();
                phone.Run("tap ApartmentLayout", "wait 300");
                // Temperature and the electricity meter change first, so the log at the end can
                // show they leave no entry.
                Set(servers, "Temp", "25.1");
                Set(servers, "MeterKWt", "1600.0");
                // Leak1 going from "0" to "1" is a sensor rise, so State.Set also adds an event to
                // the first apartment. The tab must turn the water check red and show the new
                // temperature.
                Set(servers, "Leak1", "1");
                var screen = phone.Run("wait 500");
                Assert.Contains("toast: Сработал датчик протечки", screen);
                Assert.Contains("Button #chechWater \"Сработал\" bg=tv_red", screen);
                Assert.Contains("TextView #temp \"25.1\"", screen);

                // With the alarm not armed, a door rise must give no intrusion toast. The door is
                // reset to "0" so that the rise after arming counts as a rise again.
                Set(servers, "Door", "1");
                Assert.DoesNotContain("toast: Сработал датчик вторжения", phone.Run("wait 500"));
                Set(servers, "Door", "0");
                // Tapping the alarm sets Security to "1", and the wait lets the tab see it before
                // the next door rise.
                phone.Run("tap alarm", "wait 6000");
                Set(servers, "Door", "1");
                Assert.Contains("toast: Сработал датчик вторжения", phone.Run("wait 500"));

                screen = phone.Run("tap LogLayout");
                // Each log key is the first quoted text on a LogKeyNameTextView line.
                var keys = screen.Split('\n').Where(l => l.Contains("#LogKeyNameTextView")).Select(l => l.Split('"')[1]).ToList();
                // Reversed, the log reads in change order: Leak1, door up, door down, the arming
                // tap and door up again. Temp and MeterKWt have no entry.
                Assert.Equal(new[] { "Датчик протечки(вода)", "Сигнализация", "Сигнализация", "Поставить на охрану", "Сигнализация" }, keys.AsEnumerable().Reverse());
            }
        }

        [Fact]
        public void TheApartmentScreenShowsTheChosenApartmentAndTheNewEventsOnce()
        {
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                phone.SignIn();
                // The apartment screen opens on the first apartment, room-12, and shows SCADA
                // values with two decimals, so "22.537" is rounded to "22.54" here.
                var screen = phone.Run("home", "menu nav_my", "wait 500");
                Assert.Contains("TextView #apartmentTextView \"Квартира : ул. Садовая, д. 5 кв. № 12\"", screen);
                Assert.Contains("TextView #Temp \"22.54\"", screen);
                Assert.Contains("TextView #electricCounter \"1523.48 кВтч\"", screen);

                // Leak2's rise adds an event to room-12. The toast carries the address, the flat
                // number and the sensor text, and the next wait must not show it again.
                Set(servers, "Leak2", "1");
                screen = phone.Run("wait 500");
                Assert.Contains("toast: ул. Садовая, д. 5 №12  / Сработал датчик протечки (отопление) / ", screen);
                Assert.Contains("Button #checkWarm \"Сработал\" bg=round_button_red", screen);
                Assert.DoesNotContain("датчик протечки (отопление)", phone.Run("wait 500"));

                // Picking item 1 chooses room-47, whose values come from its own record:
                // temperature 21.25, and hvs 131.774 shown as 131.77.
                screen = phone.Run("tap apartmentLinearLayout", "pick 1", "wait 300");
                Assert.Contains("TextView #apartmentTextView \"Квартира : ул. Садовая, д. 5 кв. № 47\"", screen);
                Assert.Contains("TextView #Temp \"21.25\"", screen);
                Assert.Contains("TextView #hvsCounter \"131.77 м3\"", screen);

                // After this change, the log screen lists the temperature above the earlier
                // heating leak.
                Set(servers, "Temp", "19.0");
                screen = phone.Run("wait 300", "home", "menu nav_channels");
                Assert.StartsWith("┌─ LogsActivity: [burger] Логи", screen);
                var keys = screen.Split('\n').Where(l => l.Contains("#LogKeyNameTextView")).Select(l => l.Split('"')[1]).ToList();
                Assert.Equal(new[] { "Температура", "Датчик протечки отопление" }, keys);

                // Leak1 adds its event to room-12 only, which is no longer chosen, so no toast may
                // appear.
                Set(servers, "Leak1", "1");
                Assert.DoesNotContain("toast:", phone.Run("wait 1000"));

                // Back on the apartment screen, the hvs valve tap turns ValveHVS off and leaves
                // ValveGVS at "1".
                phone.Run("home", "menu nav_my", "wait 500", "tap slideViewValveHvs");
                Assert.Equal(("0", "1"), (servers.State.Scada["ValveHVS"], servers.State.Scada["ValveGVS"]));
            }
        }

        [Fact]
        public void TheApartmentScreenKeepsWorkingWhenTheApiRefuses()
        {
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                phone.SignIn();
                phone.Run("home", "menu nav_my", "wait 500");
                // Changing the stored password means State.Find no longer matches the credentials
                // the device signed in with. The event toast must still appear, and the apartment
                // chooser must open without the choose-an-apartment prompt.
                lock (servers.State.Locker)
                    servers.State.Accounts[0].Password = "changed";
                Set(servers, "Leak1", "1");
                Assert.Contains("toast: Сработал датчик протечки", phone.Run("wait 500"));

                var screen = phone.Run("home", "menu nav_my", "wait 300", "tap apartmentLinearLayout");
                Assert.StartsWith("┌─ ApartmentActivity", screen);
                Assert.DoesNotContain("Выберите квартиру", screen);
            }
        }
    }
}
