// Stand-in for the phone: `dotnet run --project stubs/Device [-- --proxy http://127.0.0.1:5080]`
// starts the app and reads the user's commands from standard input, one a line.
using System;
using System.IO;

namespace Device
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var proxy = "http://127.0.0.1:5080";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--proxy")
                    proxy = args[i + 1];
            }

            var screen = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
            var phone = new Phone(proxy);
            screen.WriteLine(phone.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                screen.WriteLine(phone.Run(line));
            // The app's own threads (pollers) would keep the process alive.
            Environment.Exit(0);
        }
    }
}
