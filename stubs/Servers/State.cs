// Stand-in for the outside servers' data: accounts, apartments, request types and kept requests,
// cameras and their recordings, the SCADA values of the first apartment and the events its
// sensors make. All of it lives in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Servers
{
    public class Account
    {
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public List<Apartment> Apartments { get; } = new List<Apartment>();
    }

    public class Apartment
    {
        public string RoomId { get; set; }
        public string TypeRoom { get; set; } = "Квартира";
        public string House { get; set; }
        public string Section { get; set; }
        public string Floor { get; set; }
        public string Number { get; set; }
        public double Temperature { get; set; }
        public Dictionary<string, decimal> Counters { get; set; }
        public List<(int Id, string Text)> Events { get; } = new List<(int, string)>();
    }

    public class State
    {
        public const string Email = "tenant@sydanex.example";
        public const string Password = "tenant2026";

        /// <summary>The SCADA values drive the first apartment; sensors that go to "1" make its events.</summary>
        private static readonly Dictionary<string, string> Sensors = new Dictionary<string, string>
        {
            { "Leak1", "Сработал датчик протечки (вода)" },
            { "Leak2", "Сработал датчик протечки (отопление)" },
            { "Door", "Сработал датчик движения" }
        };

        public State()
        {
            var account = new Account { Email = Email, Phone = "+79990001122", Name = "Иван Петров", Password = Password };
            account.Apartments.Add(new Apartment { RoomId = "room-12", House = "ул. Садовая, д. 5", Section = "1", Floor = "3", Number = "12" });
            account.Apartments.Add(new Apartment
            {
                RoomId = "room-47", House = "ул. Садовая, д. 5", Section = "2", Floor = "9", Number = "47", Temperature = 21.25,
                Counters = new Dictionary<string, decimal> { { "heating", 8.412m }, { "gvs", 64.205m }, { "hvs", 131.774m }, { "electricity", 902.36m } }
            });
            Accounts.Add(account);
        }

        public object Locker { get; } = new object();
        public List<Account> Accounts { get; } = new List<Account>();
        public List<string> Sms { get; } = new List<string>();
        public List<(string RoomId, int TypeId, string Text)> Requests { get; } = new List<(string, int, string)>();
        public Dictionary<int, string> RequestTypes { get; } = new Dictionary<int, string> { { 1, "Сантехника" }, { 2, "Электрика" }, { 3, "Уборка подъезда" } };
        public Dictionary<int, string> Cameras { get; } = new Dictionary<int, string> { { 1, "Подъезд" }, { 2, "Парковка" } };

        public Dictionary<string, string> Scada { get; } = new Dictionary<string, string>
        {
            { "Temp", "22.537" }, { "Leak1", "0" }, { "Leak2", "0" }, { "BtnOnOff", "0" }, { "ValveHVS", "1" }, { "ValveGVS", "1" },
            { "ValveHeating", "1" }, { "Light", "0" }, { "Outlet", "1" }, { "Door", "0" }, { "MeterKWt", "1523.48" },
            { "MeterHeating", "12.734" }, { "MeterWaterС", "245.317" }, { "MeterWaterHot", "118.052" }, { "OffElectr", "0" },
            { "OffWater", "0" }, { "Security", "false" }
        };

        public Account Find(string email, string password) => Accounts.FirstOrDefault(a => a.Email == email && a.Password == password);

        /// <summary>A new password for the account, sent to its phone.</summary>
        public void SendPassword(Account account)
        {
            account.Password = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
            Sms.Add($"{account.Phone}: ваш пароль {account.Password}");
            Console.WriteLine("SMS " + Sms.Last());
        }

        public string ScadaName(string name) => Scada.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Sets a SCADA value as a sensor or a command would; a sensor going to "1" makes an event.</summary>
        public void Set(string name, string value)
        {
            var key = ScadaName(name) ?? throw new ArgumentException("no SCADA value " + name);
            var before = Scada[key];
            Scada[key] = value;
            if (value == "1" && before != "1" && Sensors.TryGetValue(key, out var text))
            {
                var apartment = Accounts[0].Apartments[0];
                apartment.Events.Add((apartment.Events.Count + 1, text));
            }
        }

        /// <summary>Applies a SetValueEnum command; false for a number the SCADA does not know.</summary>
        public bool Command(int command)
        {
            // TurnOffAll (0) closes the valves and switches off light and sockets; TurnOnAll (9) does the reverse.
            if (command == 0 || command == 9)
            {
                var on = command == 9 ? "1" : "0";
                Set("BtnOnOff", command == 9 ? "0" : "1");
                foreach (var name in new[] { "ValveHVS", "ValveGVS", "ValveHeating", "Light", "Outlet" })
                    Set(name, on);
                return true;
            }
            var switches = new Dictionary<int, (string Name, string Value)>
            {
                { 1, ("ValveHVS", "1") }, { 5, ("ValveHVS", "0") }, { 2, ("Light", "1") }, { 6, ("Light", "0") },
                { 3, ("Outlet", "1") }, { 7, ("Outlet", "0") }, { 4, ("Security", "1") }, { 8, ("Security", "0") },
                { 10, ("ValveGVS", "1") }, { 11, ("ValveGVS", "0") }, { 12, ("ValveHeating", "1") }, { 13, ("ValveHeating", "0") }
            };
            if (!switches.TryGetValue(command, out var change))
                return false;
            Set(change.Name, change.Value);
            return true;
        }

        /// <summary>The recorded intervals of a camera that fall within the range, the same hours every day.</summary>
        public List<(DateTime From, DateTime To)> Recordings(int camera, DateTime from, DateTime to)
        {
            var hours = camera == 1 ? new[] { (8.0, 8.75), (13.25, 13.75), (19.5, 20.25) } : new[] { (7.25, 7.75), (18.0, 18.5) };
            var result = new List<(DateTime, DateTime)>();
            for (var day = from.Date; day <= to; day = day.AddDays(1))
            {
                foreach (var (start, end) in hours)
                {
                    var s = day.AddHours(start);
                    var e = day.AddHours(end);
                    if (e > from && s < to)
                        result.Add((s < from ? from : s, e > to ? to : e));
                }
            }
            return result;
        }
    }
}
