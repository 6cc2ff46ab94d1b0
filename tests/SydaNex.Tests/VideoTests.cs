/*
 * Covers video in two ways. Through the phone, it walks from the camera list to a camera card,
 * then to its archive for a picked day, then to playback. Directly, it checks the addresses
 * VideoUrlGenerate builds, how the video server's config and record lists are read, what the list
 * rows start when clicked, and that loading a day's records does not hold up the screen. Phone
 * tests start their own servers, while direct tests use the shared Env.Servers. The adapter test
 * runs Host.Start on the app assembly before it creates any views.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Widget;
using DalleVia.Helpers;
using SydaNex.Activity;
using SydaNex.Adapters;
using SydaNex.Holders;
using Shared.Models.Video;
using Shared.WebService;
using Xunit;
using Record = Shared.Models.Video.Record;

namespace SydaNex.Tests
{
    /// <summary>The cameras, the camera card and playback on the device; the video addresses and what the video server answers.</summary>
    public class VideoTests
    {
        [Fact]
        public void TheCamerasListOpensACardWhoseArchiveOpensThePlayback()
        {
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                var screen = phone.SignIn();
                // Both cameras show a 640x360 preview in the list.
                Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("ImageView #videoImageView bitmap=640x360")));
                Assert.Contains("TextView #cameraNameTextView \"Камера 2\"", screen);

                // The index picks the second camera's row, so the card is titled with that camera
                // and shows its live address with a session id.
                screen = phone.Run("tap rootLayout 1");
                Assert.StartsWith("┌─ VideoCardActivity: [back] Камера 2", screen);
                Assert.Contains("/stream/action.do?video_in=CAM:2&sessionid=", screen);

                Assert.Contains("TextView #DateView \"Выберите дату\"", phone.Run("tap ArhiveButton"));
                // The date picker opens on today.
                Assert.Contains($"date picker: {DateTime.Now:yyyy-MM-dd}", phone.Run("tap DateLayout"));
                // Picking a day replaces the date prompt with the day's label, and picking again
                // replaces it once more.
                Assert.Contains("TextView #DateView \"16 декабря\"", phone.Run("date 2026-12-16"));
                screen = phone.Run("tap DateLayout", "date 2026-12-17");
                Assert.Contains("TextView #DateView \"17 декабря\"", screen);
                // The day's records load for the second camera, with the first record's start and
                // end times shown.
                Assert.Contains("TextView #timeStartTextView \"18:00:00\"", screen);
                Assert.Contains("TextView #timeEndTextView \"18:30:00\"", screen);
                Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("ImageView #videoImageView bitmap=640x360")));

                // Tapping the second record's image plays its interval. The address carries both
                // ends with milliseconds, and the default width is 360.
                screen = phone.Run("tap videoImageView 1");
                Assert.StartsWith("┌─ ShowVideoActivity: [back] Камера 2", screen);
                Assert.Contains("video_in=CAM:2&command=arc.play&time_from=2026-12-17T18:00:00.000&time_to=2026-12-17T18:30:00.000", screen);
                Assert.Contains("imageWidth=360&", screen);
                // Spinner entry 3 is 1280p: the same interval plays again at width 1280.
                screen = phone.Run("select QualitySpinner 3");
                Assert.Contains("selected=\"1280p\"", screen);
                Assert.Contains("command=arc.play&time_from=2026-12-17T18:00:00.000&time_to=2026-12-17T18:30:00.000", screen);
                Assert.Contains("imageWidth=1280&", screen);

                // Each home command steps back one screen, from playback to the card and then to
                // the main screen.
                Assert.StartsWith("┌─ VideoCardActivity", phone.Run("home"));
                Assert.StartsWith("┌─ MainActivity", phone.Run("home"));
                // The first camera's archive opens on the day picked for the other camera without
                // a new pick, so the chosen day is kept across screens.
                screen = phone.Run("tap rootLayout 0", "tap ArhiveButton");
                Assert.Contains("TextView #DateView \"17 декабря\"", screen);
                Assert.Contains("TextView #timeStartTextView \"08:00:00\"", screen);
            }
        }

        [Fact]
        public void ACameraWhoseArchiveTheServerCannotAnswerHidesTheList()
        {
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                phone.SignIn();
                phone.Run("tap rootLayout 1", "tap ArhiveButton", "tap DateLayout");
                // The camera is removed after the picker opens and before a day is picked, so the
                // records request is the part that fails.
                lock (servers.State.Locker)
                    servers.State.Cameras.Remove(2);
                var screen = phone.Run("date 2026-12-17");
                Assert.Contains("TextView #DateView \"17 декабря\"", screen);
                // The day label still updates, but the records list is not shown.
                Assert.DoesNotContain("RecyclerView #Records", screen);
            }
        }

        [Fact]
        public void TheAddressesCarryTheCameraTimesWidthAndCredentials()
        {
            // The credentials contain characters that would break a query string; they come out as
            // &→%26, @→%40, =→%3D and #→%23.
            var video = new VideoUrlGenerate("user&1", "p@ss=word#") { Ip = "video.test", Port = "8081" };
            var from = new DateTime(2026, 12, 17, 8, 0, 0);
            var to = new DateTime(2026, 12, 17, 8, 45, 0);
            var filter = new FilterCameraModel { Start = from, End = to };
            Assert.Equal("http://video.test:8081/web2/secure/video/config.properties?version=4.10.0.0&login=user%261&password=p%40ss%3Dword%23", video.GenerateConfigString());
            // With no width given, a live frame uses 640.
            Assert.Equal("http://video.test:8081/web2/secure/video/image.jpg?cam.id=3&version=4.10.0.0&login=user%261&password=p%40ss%3Dword%23&imageWidth=640", video.GenerateJpegUrl(3));
            // The filter's start is used as the frame time, and the session id is a 36-character
            // GUID.
            Assert.Matches("^http://video.test:8081/web2/secure/video/action.do\\?version=4.10.0.0&sessionid=[-0-9a-f]{36}&video_in=CAM:3&command=arc.frame&time=2026-12-17T08:00:00.000&login=user%261&password=p%40ss%3Dword%23&imageWidth=320$",
                video.GenerateJpegUrlWithFilter(filter, 3, 320));
            Assert.EndsWith("command=arc.frame&time=2026-12-17T08:45:00.000&login=user%261&password=p%40ss%3Dword%23&imageWidth=640", video.GenerateJpegUrlWithDateStart(to, 3));
            // This address starts at the filter's start and has no end, and it carries the width
            // and fps that were passed in.
            Assert.EndsWith("video_in=CAM:3&command=arc.play&time_from=2026-12-17T08:00:00.000&login=user%261&password=p%40ss%3Dword%23&imageWidth=720&fps=12", video.GenerateVideoStringFromArchive(filter, 3, 720, 12));
            // Without width and fps, the from-to playback uses 360 and 24.
            Assert.EndsWith("video_in=CAM:3&command=arc.play&time_from=2026-12-17T08:00:00.000&time_to=2026-12-17T08:45:00.000&login=user%261&password=p%40ss%3Dword%23&imageWidth=360&fps=24",
                video.GenerateVideoStringFromToArchive(from, to, 3));
            // The intervals request carries both ends but no width.
            Assert.EndsWith("video_in=CAM:3&command=arc.intervals&time_from=2026-12-17T08:00:00.000&time_to=2026-12-17T08:45:00.000&login=user%261&password=p%40ss%3Dword%23",
                video.RequestListRecordsWithFilterOutOfRange(3, from, to));
        }

        [Fact]
        public async Task TheLiveAddressComesFromTheApiAndIsMadeUpWithoutIt()
        {
            var servers = Env.Servers;
            await AuthorizeHelper.Login(Servers.State.Email, Servers.State.Password);
            // When signed in, the live address comes from the API with width 640.
            var live = new VideoUrlGenerate().GenerateVideoString(2);
            Assert.Matches("^http://api.production.example/stream/action.do\\?video_in=CAM:2&sessionid=[-0-9a-f]{36}&imageWidth=640$", live);
            // After sign-out, the address is built locally with the requested width, fps 24 and
            // fixed credentials, with the password percent-encoded.
            AuthorizeHelper.LogOut();
            Assert.Matches("^http://203.0.113.10:81/web2/secure/video/action.do\\?version=4.10.0.0&sessionid=[-0-9a-f]{36}&video_in=CAM:2&imageWidth=1280&fps=24&login=demo-user&password=%3Cpassword%3E$",
                new VideoUrlGenerate().GenerateVideoString(2, 1280));
        }

        [Fact]
        public void TheConfigAndTheRecordsAreReadFromTheVideoServer()
        {
            var servers = Env.Servers;
            // The config is parsed from the video server's properties, one CameraConfig per
            // camera, each with its index, id, name and rights.
            var config = new VideoUrlGenerate().GetConfig();
            Assert.Equal((81, true, false, 2), (config.Port, config.PasswordEnable, config.PasswordInvalid, config.CameraCount));
            Assert.Equal(new[] { (0, 1, "Подъезд", 7), (1, 2, "Парковка", 7) }, config.CameraConfig.Select(c => (c.FakeId, c.Id, c.Name, c.Rights)));

            var records = new VideoUrlGenerate().GetListRecordsWithFilterOutOfRange(1, new DateTime(2026, 12, 17, 8, 30, 0), new DateTime(2026, 12, 17, 23, 59, 0));
            // Count, Complete and Sort are strings as the server sends them, and the records cover
            // the asked range in ascending order.
            Assert.Equal(("3", "true", "asc"), (records.Count, records.Complete, records.Sort));
            Assert.Equal(new DateTime(2026, 12, 17, 8, 30, 0), records.Record[0].From);
            Assert.Equal(new DateTime(2026, 12, 17, 20, 15, 0), records.Record[2].To);
            // Asking for an unknown camera gives null, not an empty list.
            Assert.Null(new VideoUrlGenerate().GetListRecordsWithFilterOutOfRange(9, DateTime.Today, DateTime.Today.AddHours(23)));
        }

        [Fact]
        public void ConfigFromInputKeepsTheDefaultsOfMissingPropertiesAndAnswersNullForABadValue()
        {
            // Only port and one camera are given, so password.enabled stays false and the camera
            // name stays null.
            var config = Config.FromInput("port=82\ncam.count=1\ncam.0.id=5\ncam.0.rights=3\n");
            Assert.Equal((82, false, 1), (config.Port, config.PasswordEnable, config.CameraCount));
            Assert.Equal((5, (string)null, 3), (config.CameraConfig.Single().Id, config.CameraConfig.Single().Name, config.CameraConfig.Single().Rights));
            // A port that is not a number makes the whole parse give null.
            Assert.Null(Config.FromInput("port=x\npassword.enabled=true\npassword.invalid=false\ncam.count=0\n"));
            // The value "80#81" is expected to read as 8081, so the '#' neither ends nor rejects
            // the value.
            Assert.Equal(8081, Config.FromInput("port=80#81\npassword.enabled=false\npassword.invalid=false\ncam.count=0\n").Port);
        }

        [Fact]
        public void ARowBoundAgainOpensOnlyItsNewItem()
        {
            var servers = Env.Servers;
            Host.Start(typeof(Resource).Assembly);
            var context = new StartsRecorder();
            var list = new RecyclerView(context);
            // One holder is bound to row 0 and then to row 1, the way a recycled row is reused
            // while scrolling.
            var cameras = new VideoAdapter(new List<CameraModel> { new CameraModel(1, "Подъезд"), new CameraModel(2, "Парковка") }, context);
            var cameraRow = (VideoHolder)cameras.OnCreateViewHolder(list, 0);
            cameras.OnBindViewHolder(cameraRow, 0);
            cameras.OnBindViewHolder(cameraRow, 1);
            // The click starts exactly one activity, for camera "2", so the handler from the first
            // binding did not fire as well.
            cameraRow.RootLayout.PerformClick();
            Assert.Equal("2", Assert.Single(context.Started).GetStringExtra("id"));

            var from = new DateTime(2026, 12, 17, 18, 0, 0);
            // The two records are ten hours apart, so a click from the stale binding would carry a
            // different start.
            var records = new List<Record> { new Record { From = from.AddHours(-10), To = from.AddHours(-9) }, new Record { From = from, To = from.AddHours(1) } };
            var archive = new VideoArchiveAdapter(context, records, 2, "Камера 2");
            var recordRow = (VideoArchiveHolder)archive.OnCreateViewHolder(list, 0);
            archive.OnBindViewHolder(recordRow, 0);
            archive.OnBindViewHolder(recordRow, 1);
            recordRow.VideoImageView.PerformClick();
            // The record click adds one start, for the newly bound record only.
            Assert.Equal(2, context.Started.Count);
            Assert.Equal(from.ToString(), context.Started[1].GetStringExtra("start"));
        }

        [Fact]
        public void ThePickedDaysRecordsLoadWhileTheScreenKeepsRunning()
        {
            var state = Env.Servers.State;
            // Opens the card for camera 2 and clicks the date row, so the newest dialog is the
            // date picker.
            var card = HelperTests.Launch<VideoCardActivity>(("id", "2"));
            card.FindViewById<LinearLayout>(Resource.Id.DateLayout).PerformClick();
            var picker = (DatePickerDialog)Host.Dialogs.Last();
            using (var held = new ManualResetEventSlim())
            using (var release = new ManualResetEventSlim())
            {
                // This thread holds the server state's lock, so any server request blocks until
                // release is set; the 5000 ms wait caps the hold.
                var server = new Thread(() =>
                {
                    lock (state.Locker)
                    {
                        held.Set();
                        release.Wait(5000);
                    }
                });
                server.Start();
                // Waiting for held makes sure the lock is taken before the date is picked.
                held.Wait();
                // The month argument is zero-based, as in Android's DatePickerDialog.
                picker.SetDate(2026, 11, 17);
                var watch = Stopwatch.StartNew();
                // Pumping 300 ms must return within 2 s while the server is blocked, so the
                // records load without stalling the UI loop.
                Host.Pump(300, false);
                Assert.InRange(watch.ElapsedMilliseconds, 0, 2000);
                release.Set();
                server.Join();
            }
            // Once the lock is released, pumping up to 5 s lets the load finish and show the day's
            // first record.
            Host.Pump(5000);
            Assert.Equal("07:15:00", card.FindViewById<TextView>(Resource.Id.timeStartTextView).Text);
        }

        /// <summary>
        /// An activity that records the intents passed to StartActivity instead of launching
        /// anything, so the tests can check what a click would open.
        /// </summary>
        private class StartsRecorder : Android.App.Activity
        {
            public List<Intent> Started { get; } = new List<Intent>();

            public override void StartActivity(Intent intent) => Started.Add(intent);
        }
    }
}
