// Stand-in for the phone: `dotnet run --project stubs/Device [-- --proxy http://127.0.0.1:5080]`
// starts the app and reads the user's commands from standard input, one a line.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Android.App;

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
            // Commands are read on a thread of their own; while none is waiting, the main thread
            // keeps running the looper, as on a phone.
            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string read;
                while ((read = Console.ReadLine()) != null && read.Trim() != "quit")
                    commands.Add(read);
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();
            while (!commands.IsCompleted)
            {
                if (commands.TryTake(out var line))
                    screen.WriteLine(phone.Run(line));
                else
                    Host.Pump(20, false);
            }
            // The app's own threads (pollers) would keep the process alive.
            Environment.Exit(0);
        }
    }
}
