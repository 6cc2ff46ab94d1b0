// Stand-in for the outside servers: `dotnet run --project stubs/Servers [-- --port 5080]`.
// Lines "set NAME VALUE" on standard input change a SCADA value, as a sensor would.
using System;
using System.Threading;

namespace Servers
{
    /// <summary>
    /// Main starts the servers on the --port value (5080 if none is given), reads "set" lines on a
    /// background thread under State.Locker, and blocks until shutdown.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = 5080;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
            }

            using (var servers = Servers.Start(port))
            {
                Console.WriteLine($"Servers on http://127.0.0.1:{servers.Port}; account {State.Email} / {State.Password}");
                new Thread(() => ReadSensors(servers.State)) { IsBackground = true }.Start();
                servers.WaitForShutdown();
            }
        }

        private static void ReadSensors(State state)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 3 && words[0] == "set")
                {
                    try
                    {
                        lock (state.Locker)
                            state.Set(words[1], words[2]);
                        Console.WriteLine($"{words[1]} = {words[2]}");
                    }
                    catch (ArgumentException e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
                else if (words.Length > 0)
                {
                    Console.WriteLine("set NAME VALUE");
                }
            }
        }
    }
}
