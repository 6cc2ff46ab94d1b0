// Stand-in for the phone: starts the app's MainLauncher activity on the Android stand-in, keeps
// what the app writes to the console as its log, points the process's web proxy at this machine
// (as a phone's network settings would), and runs the user's commands, answering with the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;

namespace Device
{
    /// <summary>
    /// Phone sets the web proxy for HttpClient and WebRequest, creates the app's data folders and
    /// sends all console output to its LogWriter before anything else runs. Start then finds the
    /// activity marked MainLauncher, starts it, calls Host.Pump(8000) and returns the screen. Run
    /// splits a command into at most three words and acts on the top activity, its last shown
    /// dialog or its views. It then pumps Host again and returns the screen. An exception other
    /// than OutOfMemoryException thrown while acting comes back as a "cannot" line rather than
    /// being raised.
    /// </summary>
    public class Phone
    {
        public const string Commands = "screen | tap ID [N] | type ID TEXT | select ID N | pick N | press positive|negative|neutral | " +
                                       "date YYYY-MM-DD | home | menu ID | back | wait MS | logcat [N] | quit";

        private readonly LogWriter _log = new LogWriter();

        public Phone(string proxy)
        {
            var webProxy = new WebProxy(proxy);
            System.Net.Http.HttpClient.DefaultProxy = webProxy;
            WebRequest.DefaultWebProxy = webProxy;
            // The app's own folders, which a phone makes when the app is installed.
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            Console.SetOut(_log);
        }

        /// <summary>Starts the app's launcher activity and answers with the first screen.</summary>
        public string Start()
        {
            var app = typeof(SydaNex.Resource).Assembly;
            Host.Start(app);
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Host.StartActivity(new Android.Content.Intent(null, launcher));
            Host.Pump(8000);
            return Host.Screen();
        }

        /// <summary>Runs one command and answers with the screen after it (or with the log for logcat).</summary>
        public string Run(string command)
        {
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return Host.Screen();
            try
            {
                switch (words[0])
                {
                    case "screen":
                        break;
                    case "tap":
                        Find(words).PerformClick();
                        break;
                    case "type":
                        var field = (TextView)Find(words.Take(2).ToArray());
                        field.Text = words.Length > 2 ? words[2] : "";
                        field.RequestFocus();
                        Host.KeyboardShown = true;
                        break;
                    case "select":
                        ((Spinner)Find(words.Take(2).ToArray())).SetSelection(int.Parse(words[2]));
                        break;
                    case "pick":
                        TopDialog<AlertDialog>().Pick(int.Parse(words[1]));
                        break;
                    case "press":
                        TopDialog<AlertDialog>().Press(words[1]);
                        break;
                    case "date":
                        var date = DateTime.ParseExact(words[1], "yyyy-MM-dd", null);
                        TopDialog<DatePickerDialog>().SetDate(date.Year, date.Month - 1, date.Day);
                        break;
                    case "home":
                        Host.Top.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home));
                        break;
                    case "menu":
                        if (!Host.Views<DrawerLayout>().Any(d => d.IsOpen))
                            throw new InvalidOperationException("no menu is open");
                        Host.Views<NavigationView>().First().Select(Host.ResourceId("Id", words[1]));
                        break;
                    case "back":
                        Back();
                        break;
                    case "wait":
                        Host.Pump(int.Parse(words[1]), false);
                        break;
                    case "logcat":
                        var lines = _log.Last(words.Length > 1 ? int.Parse(words[1]) : 20);
                        return string.Join(Environment.NewLine, lines.Append("└──"));
                    default:
                        return "unknown command: " + command + Environment.NewLine + Commands;
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                return "cannot " + command + ": " + e.Message;
            }
            Host.Pump(8000);
            return Host.Screen();
        }

        private static View Find(string[] words)
        {
            var views = Host.Find(words[1]);
            var index = words.Length > 2 ? int.Parse(words[2]) : 0;
            if (index >= views.Count)
                throw new InvalidOperationException($"{views.Count} visible view(s) with id {words[1]}");
            return views[index];
        }

        private static Dialog ShownDialog => Host.Dialogs.LastOrDefault(d => d.Context == Host.Top);

        private static T TopDialog<T>() where T : Dialog
        {
            return ShownDialog as T ?? throw new InvalidOperationException("no such dialog on the screen");
        }

        private static void Back()
        {
            var dialog = ShownDialog;
            var drawer = Host.Views<DrawerLayout>().FirstOrDefault(d => d.IsOpen);
            if (dialog != null)
            {
                if (dialog.Cancelable)
                    dialog.Dismiss();
            }
            else if (drawer != null)
                drawer.CloseDrawers();
            else
                Host.Top?.OnBackPressed();
        }

        /// <summary>The app's console output, kept line by line as the phone's log.</summary>
        private class LogWriter : TextWriter
        {
            private readonly List<string> _lines = new List<string>();
            private readonly StringBuilder _line = new StringBuilder();

            public override Encoding Encoding => Encoding.UTF8;

            public override void Write(char value)
            {
                lock (_lines)
                {
                    if (value != '\n')
                    {
                        _line.Append(value);
                        return;
                    }
                    _lines.Add(_line.ToString());
                    _line.Clear();
                    if (_lines.Count > 2000)
                        _lines.RemoveRange(0, 1000);
                }
            }

            public List<string> Last(int count)
            {
                lock (_lines)
                    return _lines.Skip(Math.Max(0, _lines.Count - count)).ToList();
            }
        }
    }
}
