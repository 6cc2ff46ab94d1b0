/*
 * At module load, Env points HOME at a fresh temporary folder, clears XDG_CONFIG_HOME and creates
 * the app-data and personal folders under it. On first use it starts one shared Servers and routes
 * the default HTTP proxies to it. Phone runs Device.dll as a child process with its own home and a
 * --proxy argument, writes one command per line to its standard input and queues its output lines.
 * Read then cuts one screen at a time from that queue. The assembly attribute runs tests one after
 * another, so the process-wide HOME, proxies and shared servers are never used by two tests at
 * once.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SydaNex.Tests
{
    /// <summary>The test process's own home folder, and the servers its in-process calls go to.</summary>
    internal static class Env
    {
        /// <summary>
        /// Created on the first read of Servers and kept for the rest of the process.
        /// </summary>
        private static Servers.Servers _servers;

        /// <summary>
        /// A module initializer runs before any other code in this test assembly, so every Launch,
        /// helper call and file path in this process already sees the new HOME.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("HOME", NewHome());
            // Without XDG_CONFIG_HOME, .NET on Unix places ApplicationData under HOME/.config, and
            // Personal is HOME itself. SpecialFolderOption.Create makes both folders exist.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
        }

        public static string NewHome()
        {
            // The "N" format writes the GUID as 32 hex digits with no dashes, so each call gives a
            // new folder.
            var home = Path.Combine(Path.GetTempPath(), "sydanex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            return home;
        }

        /// <summary>Servers for the calls made in this process, which the proxy setting points at.</summary>
        public static Servers.Servers Servers
        {
            get
            {
                // The lazy creation takes no lock; it relies on tests running in sequence.
                if (_servers == null)
                {
                    _servers = global::Servers.Servers.Start(0);
                    // The proxy is set as soon as the servers exist, so any in-process call made
                    // after reading Servers goes to them.
                    UseProxy(_servers.Port);
                }
                return _servers;
            }
        }

        public static void UseProxy(int port)
        {
            var proxy = new WebProxy($"http://127.0.0.1:{port}");
            // HttpClient.DefaultProxy is used by handlers that set no proxy of their own, and
            // WebRequest.DefaultWebProxy is used by WebRequest, so setting both covers either
            // client.
            System.Net.Http.HttpClient.DefaultProxy = proxy;
            WebRequest.DefaultWebProxy = proxy;
        }

        /// <summary>A port on which nothing listens.</summary>
        public static int DeadPort()
        {
            // Port 0 lets the system choose a free loopback port. The listener stops right away,
            // so nothing listens on the returned port, though another process may bind it later.
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>The device program run as the user runs it: commands in, screens out.</summary>
    internal sealed class Phone : IDisposable
    {
        private readonly Process _process;
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

        public Phone(int port, string home = null)
        {
            Home = home ?? Env.NewHome();
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
                UseShellExecute = false
            };
            // Device.dll is taken from the test output folder and started through dotnet, with the
            // servers as its proxy.
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Device.dll"));
            info.ArgumentList.Add("--proxy");
            info.ArgumentList.Add($"http://127.0.0.1:{port}");
            // The child gets its own HOME and loses XDG_CONFIG_HOME, as Init does for this
            // process, so its stored files don't mix with the tests' or another Phone's.
            info.Environment["HOME"] = Home;
            info.Environment.Remove("XDG_CONFIG_HOME");
            _process = Process.Start(info);
            // A null Data marks the end of the output stream and is not queued.
            _process.OutputDataReceived += (s, e) =>
            {
                if (e.Data != null)
                    _lines.Add(e.Data);
            };
            _process.BeginOutputReadLine();
            // The constructor waits for the first screen, so a new Phone is ready for commands.
            Screen = Read();
        }

        public string Home { get; }
        public string Screen { get; private set; }

        public string Run(string command)
        {
            _process.StandardInput.WriteLine(command);
            _process.StandardInput.Flush();
            // Read takes output only up to the first screen end, so each command is answered
            // before the next is sent. Screen keeps that answer for assertions that need no new
            // command.
            return Screen = Read();
        }

        /// <summary>Runs the commands one after another and answers with the last screen.</summary>
        public string Run(params string[] commands)
        {
            // Only the last command's screen is returned; the earlier ones are read and dropped.
            foreach (var command in commands)
                Run(command);
            return Screen;
        }

        /// <summary>
        /// Default parameter values must be compile-time constants, which State.Email and
        /// State.Password are.
        /// </summary>
        public string SignIn(string email = global::Servers.State.Email, string password = global::Servers.State.Password)
        {
            return Run("type EmailInput " + email, "type PasswordInput " + password, "tap LoginButton");
        }

        private string Read()
        {
            var screen = new StringBuilder();
            // The 60-second limit applies to each line, so a long screen may take longer in total.
            // A box end, a "cannot ..." line or an "unknown command" reply closes the screen.
            while (_lines.TryTake(out var line, TimeSpan.FromSeconds(60)))
            {
                screen.AppendLine(line);
                if (line.StartsWith("└──") || line.StartsWith("cannot ") || line.StartsWith("unknown command"))
                    return screen.ToString();
            }
            // The exception carries the partial output read so far.
            throw new TimeoutException("the device did not answer: " + screen);
        }

        public void Dispose()
        {
            // "quit" lets the device stop by itself; after 5 seconds the whole process tree is
            // killed. An InvalidOperationException from these calls is swallowed so that disposing
            // does not fail the test.
            try
            {
                _process.StandardInput.WriteLine("quit");
                if (!_process.WaitForExit(5000))
                    _process.Kill(true);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
