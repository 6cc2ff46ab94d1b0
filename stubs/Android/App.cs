// Stand-in for Android.App and Android.Content: activities with their lifecycle and back stack,
// fragments and their transactions, dialogs, intents. Activities start through the host's looper,
// as on Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void StartActivity(Intent intent) => Android.App.Host.StartActivity(intent);

        public virtual object GetSystemService(string name)
        {
            // Only the input-method service exists here: any other name gives null, where Android
            // returns its other system services.
            return name == InputMethodService ? new Android.Views.InputMethods.InputMethodManager() : null;
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionDial = "android.intent.action.DIAL";
        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Type Component { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var value) ? value : null;
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Landscape = 0,
        Portrait = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public class Activity : Context
    {
        private FragmentManager _fragmentManager;

        public Intent Intent { get; set; }
        public View ContentView { get; private set; }
        internal bool Resumed { get; private set; }
        public bool IsDestroyed { get; private set; }
        public FragmentManager FragmentManager => _fragmentManager ?? (_fragmentManager = new FragmentManager(this));

        public View CurrentFocus
        {
            get
            {
                var found = new List<View>();
                ContentView?.Collect(v => v == Host.Focus, found);
                return found.FirstOrDefault();
            }
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// savedInstanceState is always null here; Android passes the saved Bundle when it
        /// recreates an activity.
        /// </summary>
        internal void PerformCreate() => OnCreate(null);

        internal void PerformResume()
        {
            if (Resumed)
                return;
            Resumed = true;
            OnResume();
            FragmentManager.Resume();
        }

        internal void PerformPause()
        {
            if (!Resumed)
                return;
            Resumed = false;
            FragmentManager.Pause();
            OnPause();
        }

        internal void PerformDestroy()
        {
            IsDestroyed = true;
            FragmentManager.Detach();
            OnDestroy();
        }

        internal virtual string Header() => "";

        public void SetContentView(int layoutResId)
        {
            ContentView = LayoutInflater.From(this).Inflate(layoutResId, null);
        }

        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        public void RunOnUiThread(Action action) => Host.RunOnMain(action);

        public void Finish()
        {
            Host.Post(() => Host.Remove(this));
        }

        /// <summary>Finishes this activity and every one beneath it in the task.</summary>
        public void FinishAffinity()
        {
            foreach (var activity in Host.Stack.Take(Host.Stack.IndexOf(this) + 1).ToList())
                activity.Finish();
        }

        /// <summary>
        /// Empty in this stub; Android applies the given enter and exit animations to the
        /// transition.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public View View { get; internal set; }
        internal int ContainerId { get; set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }
    }

    public class DialogFragment : Fragment
    {
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => null;

        /// <summary>
        /// Shows the dialog at once without adding the fragment to the manager, so it never gets
        /// OnResume or OnPause and the tag is ignored; Android adds it through a committed
        /// transaction.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            OnCreateDialog(null)?.Show();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly List<Fragment> _added = new List<Fragment>();

        internal FragmentManager(Activity activity)
        {
            Activity = activity;
        }

        internal Activity Activity { get; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        internal void Replace(int containerId, Fragment fragment)
        {
            var container = Activity.FindViewById<ViewGroup>(containerId);
            foreach (var old in _added.Where(f => f.ContainerId == containerId).ToList())
            {
                if (Activity.Resumed)
                    old.OnPause();
                container.RemoveView(old.View);
                old.Activity = null;
                old.View = null;
                _added.Remove(old);
            }
            fragment.Activity = Activity;
            fragment.ContainerId = containerId;
            _added.Add(fragment);
            fragment.View = fragment.OnCreateView(LayoutInflater.From(Activity), container, null);
            container.AddView(fragment.View);
            if (Activity.Resumed)
                fragment.OnResume();
        }

        internal void Resume() => _added.ToList().ForEach(f => f.OnResume());

        internal void Pause() => _added.ToList().ForEach(f => f.OnPause());

        internal void Detach() => _added.ForEach(f => f.Activity = null);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private readonly List<Action> _operations = new List<Action>();

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            _operations.Add(() => _manager.Replace(containerViewId, fragment));
            return this;
        }

        /// <summary>Runs the operations later on the main thread, as Android does.</summary>
        public int Commit()
        {
            Host.Post(() => _operations.ForEach(o => o()));
            // Always 0 here; Android returns the back-stack entry id, or a negative number when
            // addToBackStack was not called.
            return 0;
        }
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public bool Cancelable { get; private set; } = true;
        public void SetCancelable(bool flag) => Cancelable = flag;

        public void Show()
        {
            if (!Host.Dialogs.Contains(this))
                Host.Dialogs.Add(this);
        }

        public void Dismiss() => Host.Dialogs.Remove(this);

        public void Hide() => Host.Dialogs.Remove(this);

        internal virtual void Describe(StringBuilder sb)
        {
        }
    }

    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context)
        {
        }

        public string Title { get; protected set; }
        public string Message { get; protected set; }
        public string[] Items { get; private set; }
        private EventHandler<DialogClickEventArgs> _itemsHandler;
        private readonly Dictionary<string, (string Name, EventHandler<DialogClickEventArgs> Handler, int Which)> _buttons =
            new Dictionary<string, (string, EventHandler<DialogClickEventArgs>, int)>();

        /// <summary>Taps the item at that position of the dialog's list.</summary>
        public void Pick(int which)
        {
            Dismiss();
            _itemsHandler?.Invoke(this, new DialogClickEventArgs(which));
        }

        /// <summary>Taps the button ("positive", "negative" or "neutral").</summary>
        public virtual void Press(string button)
        {
            if (!_buttons.TryGetValue(button, out var b))
                throw new ArgumentException("the dialog has no " + button + " button");
            Dismiss();
            b.Handler?.Invoke(this, new DialogClickEventArgs(b.Which));
        }

        internal override void Describe(StringBuilder sb)
        {
            sb.AppendLine("│ ╔ " + (Title ?? ""));
            if (Message != null)
                sb.AppendLine("│ ║ " + Message.Replace("\n", " / "));
            for (int i = 0; Items != null && i < Items.Length; i++)
                sb.AppendLine($"│ ║ {i}. {Items[i]}");
            if (_buttons.Count > 0)
                sb.AppendLine("│ ║ " + string.Join("  ", _buttons.Select(b => $"[{b.Key}: {b.Value.Name}]")));
            sb.AppendLine("│ ╚");
        }

        public class Builder
        {
            private readonly AlertDialog _dialog;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                _dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog.Message = message;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _dialog.SetCancelable(cancelable);
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Items = items;
                _dialog._itemsHandler = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button("positive", text, handler, -1);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button("negative", text, handler, -2);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button("neutral", text, handler, -3);

            /// <summary>
            /// Ignores the listener, so item selections are never reported, unlike Android, which
            /// registers it.
            /// </summary>
            public Builder SetOnItemSelectedListener(AdapterView.IOnItemSelectedListener listener) => this;

            private Builder Button(string key, string text, EventHandler<DialogClickEventArgs> handler, int which)
            {
                _dialog._buttons[key] = (text, handler, which);
                return this;
            }

            /// <summary>
            /// Returns the same dialog on every call, where Android builds a new one each time.
            /// </summary>
            public AlertDialog Create() => _dialog;

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        private ProgressDialog(Context context) : base(context)
        {
        }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            // The indeterminate flag is ignored; no progress indicator is modelled.
            var dialog = new ProgressDialog(context) { Title = title, Message = message };
            dialog.SetCancelable(false);
            dialog.Show();
            return dialog;
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        private readonly IOnDateSetListener _listener;

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            _listener = listener;
            DatePicker = new DatePicker(context) { Year = year, Month = monthOfYear, DayOfMonth = dayOfMonth };
        }

        public DatePicker DatePicker { get; }

        /// <summary>Sets the date on the picker and confirms it (monthOfYear counted from 0).</summary>
        public void SetDate(int year, int monthOfYear, int dayOfMonth)
        {
            DatePicker.Year = year;
            DatePicker.Month = monthOfYear;
            DatePicker.DayOfMonth = dayOfMonth;
            Dismiss();
            _listener?.OnDateSet(DatePicker, year, monthOfYear, dayOfMonth);
        }

        internal override void Describe(StringBuilder sb)
        {
            sb.AppendLine($"│ ╔ date picker: {DatePicker.Year:0000}-{DatePicker.Month + 1:00}-{DatePicker.DayOfMonth:00}  [OK]");
        }

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }
    }
}
