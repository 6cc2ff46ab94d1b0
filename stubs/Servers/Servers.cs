// Stand-in for the four outside servers the app talks to: the sign-in server, the API, the SCADA
// service and the video server. One web server on 127.0.0.1 takes the app's requests through the
// proxy, whatever host they name, and routes them by path. The work is done on the State.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using StbImageWriteSharp;

namespace Servers
{
    public sealed class Servers : IDisposable
    {
        private readonly WebApplication _app;

        private Servers(WebApplication app, State state)
        {
            _app = app;
            State = state;
        }

        public State State { get; }
        public int Port => new Uri(_app.Urls.First()).Port;

        /// <summary>Starts the servers on 127.0.0.1 (port 0 takes a free one).</summary>
        public static Servers Start(int port)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();
            var servers = new Servers(app, new State());
            servers.Map(app);
            app.StartAsync().Wait();
            return servers;
        }

        /// <summary>Returns when the servers are stopped (Ctrl+C or a termination signal).</summary>
        public void WaitForShutdown() => _app.WaitForShutdownAsync().Wait();

        public void Dispose()
        {
            _app.StopAsync().Wait();
            _app.DisposeAsync().AsTask().Wait();
        }

        private void Map(WebApplication app)
        {
            var s = State;
            // Each answer takes as long as a mobile network's round trip would.
            app.Use(async (c, next) =>
            {
                await Task.Delay(20);
                await next();
            });
            // Sign-in server.
            app.MapGet("/api/Account/Check", (HttpContext c) => Lock(() => User(c) != null ? Results.Text("OK") : Results.Text("Incorrect", statusCode: 401)));
            app.MapGet("/api/Account/UserName", (HttpContext c) => Lock(() => User(c) is Account a ? Results.Text(a.Name) : Results.Text("Incorrect", statusCode: 401)));
            app.MapPost("/api/Account/Register", (Dictionary<string, string> body) => Lock(() =>
            {
                if (string.IsNullOrEmpty(body.GetValueOrDefault("phone")) || string.IsNullOrEmpty(body.GetValueOrDefault("email")))
                    return Results.Text("NoData", statusCode: 400);
                if (s.Accounts.Any(a => a.Phone == body["phone"] || a.Email == body["email"]))
                    return Results.Text("Exists", statusCode: 409);
                var account = new Account { Phone = body["phone"], Email = body["email"], Name = body.GetValueOrDefault("name") };
                s.Accounts.Add(account);
                s.SendPassword(account);
                return Results.Text("Success");
            }));
            app.MapPost("/api/Account/ForgetPassword", (Dictionary<string, string> body) => Lock(() =>
            {
                var account = s.Accounts.FirstOrDefault(a => a.Phone == body.GetValueOrDefault("phone"));
                if (account == null)
                    return Results.Text("NotFound", statusCode: 404);
                s.SendPassword(account);
                return Results.Text("Success");
            }));

            // API.
            app.MapPost("/api/Login/gettoken", (Dictionary<string, string> body) => Lock(() =>
            {
                var account = s.Accounts.FirstOrDefault(a => a.Phone == body.GetValueOrDefault("phone") && a.Password == body.GetValueOrDefault("password"));
                return account == null
                    ? Error(401, "Неверный телефон или пароль")
                    : Results.Json(new { Success = true, Token = new { Value = Guid.NewGuid().ToString("N") } });
            }));
            app.MapGet("/api/ApiUserData/GetApartments", (HttpContext c) => Api(c, a => Results.Json(new { Success = true, Data = a.Apartments.Select(Room) })));
            app.MapGet("/api/ApiUserData/GetRequestTypes", (HttpContext c) => Api(c, a => Results.Json(s.RequestTypes.Select(t => new { Id = t.Key, Title = t.Value }))));
            app.MapPost("/api/ApiUserData/SendRequest", (HttpContext c, RequestBody body) => Api(c, a =>
            {
                var known = a.Apartments.Any(p => p.RoomId == body.RoomId) && s.RequestTypes.ContainsKey(body.TypeId) && !string.IsNullOrEmpty(body.Text);
                if (known)
                    s.Requests.Add((body.RoomId, body.TypeId, body.Text));
                return Results.Json(new { Success = known });
            }));
            app.MapGet("/api/ApiUserData/GetApartmentData", (HttpContext c, string roomId) => Api(c, a =>
            {
                var apartment = a.Apartments.FirstOrDefault(p => p.RoomId == roomId);
                if (apartment == null)
                    return Error(404, "Квартира не найдена");
                var scada = apartment == s.Accounts[0].Apartments[0];
                var counters = scada
                    ? new Dictionary<string, decimal>
                    {
                        { "heating", Number(s.Scada["MeterHeating"]) }, { "gvs", Number(s.Scada["MeterWaterHot"]) },
                        { "hvs", Number(s.Scada["MeterWaterС"]) }, { "electricity", Number(s.Scada["MeterKWt"]) }
                    }
                    : apartment.Counters;
                var measures = new Dictionary<string, string> { { "heating", "Гкал" }, { "gvs", "м3" }, { "hvs", "м3" }, { "electricity", "кВтч" } };
                return Results.Json(new
                {
                    Success = true,
                    Data = new
                    {
                        apartment.RoomId, apartment.TypeRoom, apartment.House, apartment.Section, apartment.Floor, apartment.Number,
                        Temperature = scada ? (double)Number(s.Scada["Temp"]) : apartment.Temperature,
                        Counters = counters.Select(k => new { Title = k.Key, Value = k.Value, Measure = measures[k.Key], Identifier = k.Key })
                    }
                });
            }));
            app.MapGet("/api/ApiUserData/GetEvents", (HttpContext c, string roomIds) => Api(c, a =>
            {
                var seen = (roomIds ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(':'))
                    .GroupBy(p => p[0]).ToDictionary(g => g.Key, g => g.Max(p => int.Parse(p[1])));
                var data = a.Apartments.Select(p => (Room: p, New: p.Events.Where(e => e.Id > seen.GetValueOrDefault(p.RoomId)).ToList()))
                    .Where(p => p.New.Count > 0)
                    .Select(p => new { Events = p.New.Select(e => e.Text), LastId = p.New.Max(e => e.Id), Room = Room(p.Room) });
                return Results.Json(new { Success = true, Data = data });
            }));
            app.MapGet("/api/ApiUserData/GetVideoLinks", (HttpContext c) => Api(c, a => Results.Json(new
            {
                Success = true,
                Data = s.Cameras.Keys.Select(id => $"http://{c.Request.Host}/stream/action.do?video_in=CAM:{id}&amp;sessionid={Guid.NewGuid()}&amp;imageWidth=640")
            })));

            // SCADA service.
            app.MapGet("/sample.svc/json/Values", () => Lock(() => Results.Json(s.Scada)));
            app.MapGet("/sample.svc/json/SetValue", (int val) => Lock(() => Results.Json(s.Command(val) ? "Success" : "Error")));
            app.MapGet("/sample.svc/json/{name}", (string name) => Lock(() =>
                s.ScadaName(name) is string key ? Results.Json(s.Scada[key]) : Results.NotFound()));

            // Video server.
            app.MapGet("/web2/secure/video/config.properties", () => Lock(() =>
            {
                var text = new StringBuilder("#video server\nport=81\npassword.enabled=true\npassword.invalid=false\n");
                text.Append($"cam.count={s.Cameras.Count}\n");
                var index = 0;
                foreach (var camera in s.Cameras)
                {
                    text.Append($"cam.{index}.id={camera.Key}\ncam.{index}.name={camera.Value}\ncam.{index}.rights=7\n");
                    index++;
                }
                return Results.Text(text.ToString());
            }));
            app.MapGet("/web2/secure/video/image.jpg", (HttpContext c) => Lock(() =>
                s.Cameras.ContainsKey(Camera(c.Request.Query["cam.id"])) ? Jpeg(c) : Results.NotFound()));
            app.MapGet("/web2/secure/video/action.do", (HttpContext c) => Lock(() =>
            {
                var camera = Camera(c.Request.Query["video_in"].ToString().Replace("CAM:", ""));
                if (!s.Cameras.ContainsKey(camera))
                    return Results.NotFound();
                switch (c.Request.Query["command"].ToString())
                {
                    case "arc.frame":
                        return Jpeg(c);
                    case "arc.intervals":
                        var records = s.Recordings(camera, DateTime.Parse(c.Request.Query["time_from"], CultureInfo.InvariantCulture),
                            DateTime.Parse(c.Request.Query["time_to"], CultureInfo.InvariantCulture));
                        var xml = new StringBuilder($"<records count=\"{records.Count}\" complete=\"true\" sort=\"asc\">");
                        foreach (var (from, to) in records)
                            xml.Append($"<record><from>{from:s}</from><to>{to:s}</to></record>");
                        return Results.Text(xml.Append("</records>").ToString(), "text/xml");
                    default:
                        return Results.NotFound();
                }
            }));
        }

        private IResult Lock(Func<IResult> answer)
        {
            lock (State.Locker)
                return answer();
        }

        private IResult Api(HttpContext c, Func<Account, IResult> answer)
        {
            return Lock(() => User(c) is Account account ? answer(account) : Error(401, "Нет доступа: войдите снова"));
        }

        /// <summary>The account whose Basic credentials (e-mail and password) the request carries.</summary>
        private Account User(HttpContext c)
        {
            var header = c.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Basic "))
                return null;
            try
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':', 2);
                return State.Find(pair[0], pair[1]);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static IResult Error(int status, string description) =>
            Results.Json(new { ErrorCode = status.ToString(), ErrorDescription = description }, statusCode: status);

        private static object Room(Apartment a) => new { a.RoomId, a.TypeRoom, a.House, a.Section, a.Floor, a.Number };

        private static decimal Number(string value) => decimal.Parse(value, CultureInfo.InvariantCulture);

        private static int Camera(string value) => int.TryParse(value, out var id) ? id : -1;

        /// <summary>A blank grey JPEG of the asked width, 16:9.</summary>
        private static IResult Jpeg(HttpContext c)
        {
            var width = int.TryParse(c.Request.Query["imageWidth"], out var w) && w > 0 && w <= 4096 ? w : 640;
            var height = width * 9 / 16;
            var pixels = Enumerable.Repeat((byte)128, width * height * 3).ToArray();
            var stream = new MemoryStream();
            new ImageWriter().WriteJpg(pixels, width, height, ColorComponents.RedGreenBlue, stream, 80);
            return Results.Bytes(stream.ToArray(), "image/jpeg");
        }

        public class RequestBody
        {
            public string RoomId { get; set; }
            public int TypeId { get; set; }
            public string Text { get; set; }
        }
    }
}
