/*
 * Drives the app on a simulated phone against servers started for each test, and checks the
 * rendered screen text, the log and what the servers recorded. Each test starts servers with port
 * 0, builds a Phone on the port that servers.Port reports, usually signs in, then sends command
 * strings through Run and asserts on the returned text or on phone.Screen. The using blocks
 * dispose phone and servers at the end. A test that reuses a home directory opens its second Phone
 * only after the first is disposed. Server-side data is changed under State.Locker while the phone
 * still talks to the same servers.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageWriteSharp;
using Xunit;

namespace SydaNex.Tests
{
    /// <summary>The drawer, main tabs, service requests and permissions, on the device.</summary>
    public class ScreenTests
    {
        [Fact]
        public void TheDrawerShowsTheUserAndItsLogoAndEachItemLeavesOneScreen()
        {
            // A fresh home directory lets the test put a picture under Pictures before the phone
            // starts, so the drawer has a logo file to show.
            var home = Env.NewHome();
            Directory.CreateDirectory(Path.Combine(home, "Pictures"));
            // The all-zero buffer is 300 × 200 × 3 = 180000 bytes, one byte per red, green and
            // blue channel as ColorComponents.RedGreenBlue expects, written as a quality-90 JPEG.
            using (var logo = File.Create(Path.Combine(home, "Pictures", "logo.jpg")))
                new ImageWriter().WriteJpg(new byte[300 * 200 * 3], 300, 200, ColorComponents.RedGreenBlue, logo, 90);
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port, home))
            {
                phone.SignIn();
                var screen = phone.Run("home");
                // The 300x200 picture is expected back as a 64x64 bitmap, so the drawer scales the
                // loaded logo to that size.
                Assert.Contains("CircleImageView #profilePhoto bitmap=64x64", screen);
                // The expected full-name text ends in a space, and Contains matches it including
                // that space.
                Assert.Contains("TextView #fullNameTxt \"Иван Петров \"", screen);
                Assert.Contains("TextView #mailTxt \"tenant@sydanex.example\"", screen);
                Assert.Contains("TextView #phoneTxt", screen);
                // Each drawer item is paired with the activity it must open, and the frame title
                // of the new screen starts with that activity's name.
                var items = new[] { ("nav_news", "VideoListActivity"), ("nav_channels", "LogsActivity"), ("nav_support", "RequestActivity"), ("nav_my", "ApartmentActivity") };
                foreach (var (item, activity) in items)
                {
                    // Returning home before each item means every menu command is sent from the
                    // main screen and not from the screen the previous item opened.
                    phone.Run("home");
                    Assert.StartsWith("┌─ " + activity, phone.Run("menu " + item));
                    // The news item must also show the second camera's name, so the list has
                    // loaded its data.
                    if (item == "nav_news")
                        Assert.Contains("Камера 2", phone.Screen);
                }
                // One back from the last opened screen leaves no app, so opening an item did not
                // keep the main screen beneath it.
                Assert.Contains("(no app on the screen)", phone.Run("back"));
            }
        }

        [Fact]
        public void ExitSignsOutAndTheNextStartShowsTheSignInScreen()
        {
            using (var servers = Servers.Servers.Start(0))
            {
                // The home directory is kept so the second Phone starts on the same stored data
                // and can show whether the sign-out was saved.
                string home;
                using (var phone = new Phone(servers.Port))
                {
                    home = phone.Home;
                    phone.SignIn();
                    // Exit from the drawer lands on the sign-in screen, and one back from there
                    // leaves no app.
                    Assert.StartsWith("┌─ LoginActivity", phone.Run("home", "menu nav_exit"));
                    Assert.Contains("(no app on the screen)", phone.Run("back"));
                }
                // The new phone opens straight on the sign-in screen, so exit also cleared the
                // stored sign-in.
                using (var phone = new Phone(servers.Port, home))
                    Assert.StartsWith("┌─ LoginActivity", phone.Screen);
            }
        }

        [Fact]
        public void TheTabsSwapTheFragmentAndTheTitle()
        {
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                Assert.Contains("RecyclerView #complexVideoList", phone.SignIn());
                // The 500 ms wait gives the meters fragment time to show the temperature value
                // that the server holds.
                var screen = phone.Run("tap ApartmentLayout", "wait 500");
                Assert.StartsWith("┌─ MainActivity: [burger] Счетчики", screen);
                Assert.Contains("TextView #temp \"22.5\"", screen);
                screen = phone.Run("tap LogLayout");
                Assert.StartsWith("┌─ MainActivity: [burger] Логи", screen);
                Assert.Contains("RecyclerView #list", screen);
                // After the tab switch the meters fragment's temperature view is gone, so the
                // fragment was replaced and not stacked.
                Assert.DoesNotContain("#temp", screen);
                screen = phone.Run("tap VideoListLayout");
                Assert.StartsWith("┌─ MainActivity: [burger] Список камер", screen);
                Assert.DoesNotContain("RecyclerView #list", screen);
            }
        }

        [Fact]
        public void ARequestWithApartmentTypeAndMessageIsKeptByTheServer()
        {
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                phone.SignIn();
                // The pick list is numbered from 0, so entry "1." is the account's second
                // apartment, and pick 1 selects it.
                Assert.Contains("1. ул. Садовая, д. 5 кв. № 47", phone.Run("home", "menu nav_support", "tap ApartmentLinearLayout"));
                Assert.Contains("Квартира : ул. Садовая, д. 5 кв. № 47", phone.Run("pick 1"));
                Assert.Contains("2. Уборка подъезда", phone.Run("tap TypeLinearLayout"));
                // Here pick 2 selects the entry shown as "2.", and the server records type 3 for
                // it, so the stored type number is one above the list index.
                Assert.Contains("Тип заявки : Уборка подъезда", phone.Run("pick 2"));
                var screen = phone.Run("type MessageInput Мусор на лестнице", "tap SendButton");
                Assert.Contains("Заявка отправлена", screen);
                // Single also proves that exactly one request reached the server, stored as room
                // id, type number and message text.
                Assert.Equal(("room-47", 3, "Мусор на лестнице"), servers.State.Requests.Single());
            }
        }

        [Fact]
        public void AMissingApartmentTypeOrMessageGivesTheNoDataAlert()
        {
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                phone.SignIn();
                // Send is tapped with the form empty, and the first missing field named is the
                // apartment.
                var screen = phone.Run("home", "menu nav_support", "tap SendButton");
                Assert.Contains("Не хватает данных", screen);
                Assert.Contains("Выберите квартиру", screen);
                // Each positive press dismisses the alert. The test then fills one more field and
                // sends again, so the checks run in order: apartment, type, message.
                Assert.Contains("Выберите тип заявки", phone.Run("press positive", "tap ApartmentLinearLayout", "pick 0", "tap SendButton"));
                Assert.Contains("Введите текст заявки", phone.Run("press positive", "tap TypeLinearLayout", "pick 0", "tap SendButton"));
                // No incomplete form reached the server.
                Assert.Empty(servers.State.Requests);
            }
        }

        [Fact]
        public void ARefusedRequestAndStoppedServersGiveTheirAlerts()
        {
            // The servers are not in a using block because the test stops them halfway by calling
            // Dispose.
            var servers = Servers.Servers.Start(0);
            using (var phone = new Phone(servers.Port))
            {
                phone.SignIn();
                phone.Run("home", "menu nav_support", "tap ApartmentLinearLayout", "pick 0", "tap TypeLinearLayout", "pick 0", "type MessageInput Течёт кран");
                // The account's first apartment, which pick 0 chose, is removed on the server so
                // the next send is refused.
                lock (servers.State.Locker)
                    servers.State.Accounts[0].Apartments.RemoveAt(0);
                Assert.Contains("Не удалось отправить заявку", phone.Run("tap SendButton"));
                servers.Dispose();
                // After the refusal the form still holds its fields, so after the servers stop the
                // same send fails only for lack of connection.
                Assert.Contains("Нет подключения к интернету", phone.Run("press positive", "tap SendButton"));
            }
        }

        [Fact]
        public void EveryDeclaredActivityStartsAndFindsTheViewsItsCodeLooksUp()
        {
            // Collects every activity type in the app assembly that carries ActivityAttribute,
            // which is the set the walk below must start.
            var declared = typeof(Resource).Assembly.GetTypes()
                .Where(t => typeof(Android.App.Activity).IsAssignableFrom(t) && t.GetCustomAttribute<Android.App.ActivityAttribute>() != null).ToList();
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                // Each path is followed by logcat 1000, so the log of every screen reached ends up
                // in one string.
                var log = phone.SignIn() + phone.Run("logcat 1000");
                // This path goes through the camera card, its archive, the date picker and
                // playback, then backs out twice.
                log += phone.Run("tap rootLayout 0", "tap ArhiveButton", "tap DateLayout", "date 2026-12-17", "tap videoImageView 0", "back", "back", "logcat 1000");
                foreach (var item in new[] { "nav_news", "nav_channels", "nav_support", "nav_my" })
                    log += phone.Run("home", "menu " + item, "logcat 1000");
                Assert.DoesNotContain("FATAL", log);
                // Each declared activity must appear in an ActivityManager START line, and no
                // FATAL line may appear.
                Assert.All(declared, t => Assert.Contains("ActivityManager: START " + t.FullName, log));
                // The count ties the walk to the declared activities: a new activity makes this
                // fail until the walk starts it and the count is raised.
                Assert.Equal(9, declared.Count);
            }
        }

        [Fact]
        public void PermissionsAreAskedOnceOnANormalScreenAndNeverOnTheSplashScreen()
        {
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                phone.SignIn();
                // The sign-in screen asks for the three permissions once and gets them. The splash
                // screen never asks, and the main screen does not ask again.
                var log = phone.Run("logcat 500");
                Assert.DoesNotContain("SplashScreenActivity asks", log);
                Assert.Contains("LoginActivity asks for android.permission.READ_EXTERNAL_STORAGE, android.permission.WRITE_EXTERNAL_STORAGE, android.permission.INTERNET: granted", log);
                Assert.DoesNotContain("MainActivity asks", log);
            }
        }
    }
}
