/*
 * Talks to a SCADA web service over HTTP GET, sending commands as numeric codes and reading device
 * and meter states either one at a time or as a single JSON object. Every reading is normalized
 * the same way: temperature and meter values are cut to one digit after the decimal separator, and
 * all other values become "1" or "0". The bulk read deserializes into ScadaValues, then walks
 * AllValues, using GetActions to read each raw field and Actions to write back its normalized
 * form, so the three collections must list the same GetValueEnum members. Failures are logged and
 * turned into false, "0" or null rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;

namespace Shared.WebService
{
    public class ScadaService
    {
        /// <summary>
        /// Base address; each method appends one of the path strings below to it.
        /// </summary>
        public const string WebUrl = "http://sampleservice.production.example/sample.svc/";

        /// <summary>
        /// Followed directly by the integer code of a SetValueEnum member.
        /// </summary>
        public const string SetValueMethodStr = "json/SetValue?val=";
        /// <summary>
        /// Followed by the name of a GetValueEnum member, e.g. json/Temp.
        /// </summary>
        public const string GetValueMethodStr = "json/";
        public const string GetAllValueMethodStr = "json/Values";

        /// <summary>
        /// Per-member setters that GetAllValues uses to store a normalized string back into the
        /// matching ScadaValues property.
        /// </summary>
        public static Dictionary<GetValueEnum, Action<string, ScadaValues>> Actions = new Dictionary<GetValueEnum, Action<string, ScadaValues>>()
        {
            { GetValueEnum.Temp, (string s, ScadaValues values) => { values.Temp = s; }},
            { GetValueEnum.Leak1, (string s, ScadaValues values) => { values.Leak1 = s; }},
            { GetValueEnum.Leak2, (string s, ScadaValues values) => { values.Leak2 = s; }},
            { GetValueEnum.btnOnOff, (string s, ScadaValues values) => { values.BtnOnOff = s; }},
            { GetValueEnum.ValveGVS, (string s, ScadaValues values) => { values.ValveGVS = s; }},
            { GetValueEnum.ValveHVS, (string s, ScadaValues values) => { values.ValveHVS = s; }},
            { GetValueEnum.Light, (string s, ScadaValues values) => { values.Light = s; }},
            { GetValueEnum.Outlet, (string s, ScadaValues values) => { values.Outlet = s; }},
            { GetValueEnum.Door, (string s, ScadaValues values) => { values.Door = s; }},
            { GetValueEnum.ValveHeating, (string s, ScadaValues values) => { values.ValveHeating = s; }},
            { GetValueEnum.OffElectr, (string s, ScadaValues values) => { values.OffElectr = s; }},
            { GetValueEnum.OffWater, (string s, ScadaValues values) => { values.OffWater = s; }},
            { GetValueEnum.MeterWaterHot, (string s, ScadaValues values) => { values.MeterWaterHot = s; }},
            { GetValueEnum.MeterKWt, (string s, ScadaValues values) => { values.MeterKWt = s; }},
            { GetValueEnum.MeterHeating, (string s, ScadaValues values) => { values.MeterHeating = s; }},
            { GetValueEnum.MeterWaterС, (string s, ScadaValues values) => { values.MeterWaterС = s; }},
            { GetValueEnum.Security, (string s, ScadaValues values) => { values.Security = s; }}
        };

        /// <summary>
        /// Per-member getters for the raw deserialized strings; the keys must match Actions,
        /// because a missing key makes the indexer throw and GetAllValues then returns null.
        /// </summary>
        public static Dictionary<GetValueEnum, Func<ScadaValues, string>> GetActions = new Dictionary<GetValueEnum, Func<ScadaValues, string>>()
        {
            { GetValueEnum.Temp, (values) => { return values.Temp; }},
            { GetValueEnum.Leak1, (values) => { return values.Leak1; }},
            { GetValueEnum.Leak2, (values) => { return values.Leak2; }},
            { GetValueEnum.btnOnOff, (values) => { return values.BtnOnOff; }},
            { GetValueEnum.ValveGVS, (values) => { return values.ValveGVS; }},
            { GetValueEnum.ValveHVS, (values) => { return values.ValveHVS; }},
            { GetValueEnum.Light, (values) => { return values.Light; }},
            { GetValueEnum.Outlet, (values) => { return values.Outlet; }},
            { GetValueEnum.Door, (values) => { return values.Door; }},
            { GetValueEnum.ValveHeating, (values) => { return values.ValveHeating; }},
            { GetValueEnum.OffElectr, (values) => { return values.OffElectr; }},
            { GetValueEnum.OffWater, (values) => { return values.OffWater; }},
            { GetValueEnum.MeterWaterHot, (values) => { return values.MeterWaterHot; }},
            { GetValueEnum.MeterKWt, (values) => { return values.MeterKWt; }},
            { GetValueEnum.MeterHeating, (values) => { return values.MeterHeating; }},
            { GetValueEnum.MeterWaterС, (values) => { return values.MeterWaterС; }},
            { GetValueEnum.Security, (values) => { return values.Security; }}
        };

        /// <summary>
        /// Sets which members GetAllValues normalizes and in what order; a member left out here
        /// keeps the raw value from the JSON.
        /// </summary>
        public static List<GetValueEnum> AllValues = new List<GetValueEnum>()
        {
            GetValueEnum.Temp,
            GetValueEnum.Leak1,
            GetValueEnum.Leak2,
            GetValueEnum.btnOnOff,
            GetValueEnum.ValveGVS,
            GetValueEnum.ValveHVS,
            GetValueEnum.Light,
            GetValueEnum.Outlet,
            GetValueEnum.Door,
            GetValueEnum.ValveHeating,
            GetValueEnum.OffElectr,
            GetValueEnum.OffWater,
            GetValueEnum.MeterWaterHot,
            GetValueEnum.MeterKWt,
            GetValueEnum.MeterHeating,
            GetValueEnum.MeterWaterС,
            GetValueEnum.Security,
        };

        public static bool SetValue(SetValueEnum setValue)
        {
            // The enum is sent as its numeric value, so renumbering SetValueEnum changes the
            // command the service receives.
            string url = $"{WebUrl}{SetValueMethodStr}{(int)setValue}";

            System.Net.WebClient webClient = new System.Net.WebClient();
            try
            {
                // DownloadString blocks the calling thread until the service answers.
                var answer = webClient.DownloadString(url);
                Console.WriteLine(answer + " " + setValue.ToString());
                // Quotes are stripped and case is ignored, so a JSON string reply "Success" counts
                // as true; any other reply, or any exception, gives false.
                return answer.Replace("\"", "").ToLower() == "success";
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static string GetValue(GetValueEnum value)
        {
            // The path segment is the member name, e.g. Temp, not its number.
            string url = $"{WebUrl}{GetValueMethodStr}{value}";

            System.Net.WebClient webClient = new System.Net.WebClient();
            try
            {
                // The stopwatch only times the request for the log line below.
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();

                var answer = webClient.DownloadString(url);

                stopWatch.Stop();

                Console.WriteLine($"{url} {answer} {stopWatch.ElapsedMilliseconds} {value.ToString()}");

                var s = answer.Replace("\"", "");

                switch (value)
                {
                    case GetValueEnum.Temp:
                    case GetValueEnum.MeterWaterС:
                    case GetValueEnum.MeterHeating:
                    case GetValueEnum.MeterKWt:
                    case GetValueEnum.MeterWaterHot:
                        // Looks for '.' first, then ','; with neither, the value is returned
                        // whole.
                        int index = s.IndexOf(".", StringComparison.OrdinalIgnoreCase);
                        if (index == -1)
                            index = s.IndexOf(",", StringComparison.OrdinalIgnoreCase);

                        if (index == -1) return s;
                        // Keeps everything up to one digit after the separator: "23.456" has index
                        // 2, so Take(4) yields "23.4"; if fewer characters follow, the string is
                        // returned as is.
                        return new string(s.Take(index + 2).ToArray());
                    default:
                        // Flags map to "1" or "0"; the comparison is case-sensitive, so "True" or
                        // any unexpected text becomes "0".
                        if (s == "true")
                        {
                            return "1";
                        }
                        else if (s == "false")
                        {
                            return "0";
                        }
                        else if (s != "0" && s != "1")
                        {
                            return "0";
                        }
                        else
                        {
                            return s;
                        }
                }
            }
            catch (Exception ex)
            {
                // Any exception yields "0", the same string a real 0 reading returns.
                Console.WriteLine($"{url} error  {ex.Message}");
                return "0";
            }
        }

        public static ScadaValues GetAllValues()
        {
            string url = $"{WebUrl}{GetAllValueMethodStr}";

            System.Net.WebClient webClient = new System.Net.WebClient();
            try
            {
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();

                var answer = webClient.DownloadString(url);

                stopWatch.Stop();

                // Json.NET maps the response onto ScadaValues, whose properties then hold the raw
                // strings before normalization.
                var currentValue = JsonConvert.DeserializeObject<ScadaValues>(answer);

                // A null deserialization result makes this ToString throw, which is caught and
                // returns null.
                Console.WriteLine("ScadaValues " + url + " " + answer + " " + stopWatch.ElapsedMilliseconds + " " + currentValue.ToString());
                foreach (var item in AllValues)
                {
                    // Reads the raw field, normalizes it as GetValue does a single reading, and
                    // overwrites the field in place.
                    var ans = GetActions[item]?.Invoke(currentValue);
                    var validAns = ValidateValue(ans, item);

                    Actions[item]?.Invoke(validAns, currentValue);
                }

                Console.WriteLine("ScadaValues1 " + url + " " + answer + " " + stopWatch.ElapsedMilliseconds + " " + currentValue.ToString());
                return currentValue;
            }
            catch (Exception ex)
            {
                Console.WriteLine(url + " error  " + ex.Message);
                // Any failure, including an unparsable body, yields null instead of a partly
                // filled object.
                return null;
            }
        }

        /// <summary>
        /// Applies GetValue's normalization to an already deserialized field instead of a fresh
        /// HTTP answer.
        /// </summary>
        private static string ValidateValue(string rawAnswer, GetValueEnum value)
        {
            // A missing field becomes an empty string, so meters then return "" and flags return
            // "0".
            var answer = rawAnswer ?? "";
            var s = answer.Replace("\"", "");

            switch (value)
            {
                case GetValueEnum.Temp:
                case GetValueEnum.MeterWaterС:
                case GetValueEnum.MeterHeating:
                case GetValueEnum.MeterKWt:
                case GetValueEnum.MeterWaterHot:
                    int index = s.IndexOf(".", StringComparison.OrdinalIgnoreCase);
                    if (index == -1)
                        index = s.IndexOf(",", StringComparison.OrdinalIgnoreCase);

                    if (index == -1) return s;
                    // "1520,75" gives index 4 and "1520,7"; "15." has no digit after the dot and
                    // stays "15.".
                    return new string(s.Take(index + 2).ToArray());
                default:
                    if (s == "true")
                    {
                        return "1";
                    }
                    else if (s == "false")
                    {
                        return "0";
                    }
                    else if (s != "0" && s != "1")
                    {
                        return "0";
                    }
                    else
                    {
                        return s;
                    }
            }
        }
    }
}
