// Stand-in for the Android system around the app: the main thread's looper, the activity stack,
// the windows on the screen (dialogs, toasts), granted permissions, the soft keyboard and the
// app's resources (found through its ResourceDesigner attribute). It also writes the screen as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Views;

namespace Android.App
{
    public static class Host
    {
        private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        private static int _work;
        private static Type _resource;

        public static System.Threading.Thread MainThread { get; private set; }
        public static List<Activity> Stack { get; } = new List<Activity>();
        public static List<Dialog> Dialogs { get; } = new List<Dialog>();
        public static List<string> Toasts { get; } = new List<string>();
        public static HashSet<string> Granted { get; } = new HashSet<string>();
        public static bool KeyboardShown { get; set; }
        public static View Focus { get; set; }
        public static string ResourcesDir { get; private set; }

        public static Activity Top => Stack.LastOrDefault();

        /// <summary>Makes the calling thread the main thread of the app whose Resource class is given.</summary>
        public static void Start(Assembly app)
        {
            // Only pause, create and resume are driven here; no start or stop step runs, while
            // Android also calls onStart before onResume and onStop on the activity that is
            // covered.
            MainThread = System.Threading.Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperContext());
            var designer = app.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
            _resource = app.GetType(designer.FullName, true);
            ResourcesDir = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
        }

        public static void Post(Action action) => Queue.Add(action);

        public static void RunOnMain(Action action)
        {
            if (System.Threading.Thread.CurrentThread == MainThread)
                Run(action);
            else
                Post(action);
        }

        public static void BeginWork() => Interlocked.Increment(ref _work);

        public static void EndWork() => Interlocked.Decrement(ref _work);

        /// <summary>Runs posted work until none is queued or pending elsewhere, or for at most maxMs.</summary>
        public static void Pump(int maxMs, bool untilIdle = true)
        {
            var start = DateTime.UtcNow;
            while ((DateTime.UtcNow - start).TotalMilliseconds < maxMs)
            {
                if (Queue.TryTake(out var action))
                    Run(action);
                else if (untilIdle && Volatile.Read(ref _work) == 0 && (DateTime.UtcNow - start).TotalMilliseconds > 150)
                    return;
                else if (Queue.TryTake(out action, 10))
                    Run(action);
            }
        }

        private static void Run(Action action)
        {
            try
            {
                // An exception thrown by posted work is printed, and the loop goes on with the
                // next action. On Android, an uncaught exception on the main thread ends the app's
                // process.
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine("FATAL EXCEPTION: main: " + e);
            }
        }

        public static void StartActivity(Intent intent)
        {
            Post(() =>
            {
                Console.WriteLine("ActivityManager: START " + intent.Component.FullName);
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                Top?.PerformPause();
                Focus = null;
                KeyboardShown = false;
                Stack.Add(activity);
                activity.PerformCreate();
                if (Top == activity)
                    activity.PerformResume();
            });
        }

        internal static void Remove(Activity activity)
        {
            if (!Stack.Remove(activity))
                return;
            activity.PerformPause();
            Dialogs.RemoveAll(d => d.Context == activity);
            activity.PerformDestroy();
            Top?.PerformResume();
        }

        public static int ResourceId(string kind, string name)
        {
            var field = _resource.GetNestedType(kind)?.GetField(name);
            if (field == null)
                throw new InvalidOperationException($"Resource.{kind}.{name} is not in the app's Resource class");
            return (int)field.GetValue(null);
        }

        public static string ResourceName(string kind, int id)
        {
            return _resource.GetNestedType(kind)?.GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;
        }

        public static string Screen()
        {
            var sb = new StringBuilder();
            var top = Top;
            sb.AppendLine("┌─ " + (top == null ? "(no app on the screen)" : top.GetType().Name + top.Header()));
            top?.ContentView?.Describe(sb, 1);
            foreach (var dialog in Dialogs.Where(d => top == null || d.Context == top))
                dialog.Describe(sb);
            if (KeyboardShown)
                sb.AppendLine("│ [keyboard]");
            foreach (var toast in Toasts)
                sb.AppendLine("│ toast: " + toast.Replace("\n", " / "));
            Toasts.Clear();
            sb.Append("└──");
            return sb.ToString();
        }

        /// <summary>The visible views with that id on the top activity, in the order they are laid out.</summary>
        public static List<View> Find(string idName)
        {
            var id = ResourceId("Id", idName);
            var found = new List<View>();
            Top?.ContentView?.Collect(v => v.Id == id, found);
            return found;
        }

        /// <summary>The visible views of that type on the top activity.</summary>
        public static List<T> Views<T>() where T : View
        {
            var found = new List<View>();
            Top?.ContentView?.Collect(v => v is T, found);
            return found.Cast<T>().ToList();
        }

        private class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Host.Post(() => d(state));

            public override SynchronizationContext CreateCopy() => this;

            public override void OperationStarted() => BeginWork();

            public override void OperationCompleted() => EndWork();
        }
    }
}
