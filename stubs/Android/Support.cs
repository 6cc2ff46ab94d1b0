// Stand-in for the support libraries and components the app uses: AppCompat's activity and action
// bar, RecyclerView, DrawerLayout, ViewPager, NavigationView (header layout and menu read from the
// app's resources), the permission helpers (a request is granted), CircleImageView, and Glide,
// which downloads the image through the process's proxy and decodes it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        internal bool HomeAsUp { get; private set; }
        internal int HomeIndicator { get; private set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;

        public void SetHomeAsUpIndicator(int resId) => HomeIndicator = resId;
    }

    public class AppCompatActivity : Activity
    {
        /// <summary>
        /// This stub always has an action bar. AppCompat's SupportActionBar is null when the
        /// activity's theme has no action bar and no toolbar has been set.
        /// </summary>
        public ActionBar SupportActionBar { get; } = new ActionBar();

        internal override string Header()
        {
            var home = SupportActionBar.HomeAsUp ? "[" + Host.ResourceName("Drawable", SupportActionBar.HomeIndicator) + "] " : "";
            return ": " + home + SupportActionBar.Title;
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup
    {
        private Adapter _adapter;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The layout manager is ignored. A real RecyclerView shows no rows until a layout manager
        /// is set.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout)
        {
        }

        public Adapter GetAdapter() => _adapter;

        /// <summary>Creates and binds a row for each item of the adapter.</summary>
        public void SetAdapter(Adapter adapter)
        {
            // This stub creates and binds every row at once and never reuses a holder. A real
            // RecyclerView binds only the rows that a layout pass puts on screen.
            _adapter = adapter;
            RemoveAllViews();
            for (int i = 0; adapter != null && i < adapter.ItemCount; i++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                adapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => -1;
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context)
        {
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool IsOpen { get; private set; }

        /// <summary>
        /// Gravity is ignored, and one flag covers every drawer. DrawerLayout opens the drawer at
        /// the given edge and tracks each drawer separately.
        /// </summary>
        public void OpenDrawer(int gravity) => IsOpen = true;

        public void CloseDrawers() => IsOpen = false;

        /// <summary>Reads the touch's pointer, which throws for a pointer index the event lacks.</summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            ev.GetX(ev.ActionIndex);
            return IsOpen;
        }

        internal override void DescribeChildren(StringBuilder sb, int depth)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                if (IsOpen || !(GetChildAt(i) is Android.Support.Design.Widget.NavigationView))
                    GetChildAt(i).Describe(sb, depth);
            }
        }
    }
}

namespace Android.Support.V4.View
{
    public class ViewPager : ViewGroup
    {
        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>Reads the touch's pointer, which throws for a pointer index the event lacks.</summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            ev.GetX(ev.ActionIndex);
            return false;
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        /// <summary>The user grants every permission asked for.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            // Permissions are granted at once, and the activity's OnRequestPermissionsResult is
            // never called. On Android, the user answers a dialog, and that callback reports the
            // result later.
            Console.WriteLine($"{activity.GetType().Name} asks for {string.Join(", ", permissions)}: granted");
            Host.Granted.UnionWith(permissions);
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission)
        {
            // Here, only permissions passed to RequestPermissions count as granted. On Android, a
            // normal permission such as INTERNET is granted at install time without any request.
            return Host.Granted.Contains(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class NavigationView : FrameLayout
    {
        private readonly List<View> _headers = new List<View>();
        private readonly List<IMenuItem> _menu = new List<IMenuItem>();

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var set = (AttributeSet)attrs;
            var header = set.Get("headerLayout");
            if (header != null)
                _headers.Add(LayoutInflater.From(context).Inflate(Host.ResourceId("Layout", header.Substring(header.IndexOf('/') + 1)), this, false));
            var menu = set.Get("menu");
            if (menu != null)
            {
                foreach (var item in LayoutInflater.Load("menu", menu.Substring(menu.IndexOf('/') + 1)).Descendants().Where(e => e.Name.LocalName == "item"))
                {
                    var itemSet = new AttributeSet(item);
                    var id = itemSet.Get("id");
                    _menu.Add(new MenuItem(Host.ResourceId("Id", id.Substring(id.IndexOf('/') + 1)), itemSet.Get("title")));
                }
            }
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public View GetHeaderView(int index) => _headers[index];

        /// <summary>Taps the menu item with that id.</summary>
        public void Select(int itemId)
        {
            var item = _menu.First(m => m.ItemId == itemId);
            NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(item));
        }

        internal override void Collect(Func<View, bool> match, List<View> found, bool visibleOnly = true)
        {
            base.Collect(match, found, visibleOnly);
            _headers.ForEach(h => h.Collect(match, found, visibleOnly));
        }

        internal override void DescribeChildren(StringBuilder sb, int depth)
        {
            _headers.ForEach(h => h.Describe(sb, depth));
            foreach (var item in _menu)
                sb.AppendLine("│ " + new string(' ', depth * 2) + "menu #" + Host.ResourceName("Id", item.ItemId) + " \"" + item.Title + "\"");
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(IMenuItem menuItem)
            {
                MenuItem = menuItem;
            }

            public IMenuItem MenuItem { get; }
        }
    }
}

namespace Refractored.Controls
{
    public class CircleImageView : ImageView
    {
        public CircleImageView(Context context) : base(context)
        {
        }

        public CircleImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Com.Bumptech.Glide.Load.Engine
{
    public class DiskCacheStrategy : Java.Lang.Object
    {
        public static DiskCacheStrategy Result { get; } = new DiskCacheStrategy();
    }
}

namespace Com.Bumptech.Glide
{
    public static class Glide
    {
        public static RequestManager With(Context context) => new RequestManager();
    }

    public class RequestManager : Java.Lang.Object
    {
        public GenericRequestBuilder Load(string url) => new GenericRequestBuilder(url);
    }

    public class GenericRequestBuilder : Java.Lang.Object
    {
        private static readonly System.Net.Http.HttpClient Client = new System.Net.Http.HttpClient();
        private readonly string _url;

        internal GenericRequestBuilder(string url)
        {
            _url = url;
        }

        /// <summary>
        /// The strategy is ignored and nothing is cached, so each Into downloads the image again.
        /// Glide keeps loaded images in memory and disk caches.
        /// </summary>
        public GenericRequestBuilder DiskCacheStrategy(Load.Engine.DiskCacheStrategy strategy) => this;

        /// <summary>Downloads and decodes the image in the background, then shows it in the view.</summary>
        public void Into(ImageView view)
        {
            Host.BeginWork();
            Task.Run(async () =>
            {
                try
                {
                    var bitmap = Bitmap.Decode(await Client.GetByteArrayAsync(_url));
                    if (bitmap != null)
                        Host.Post(() => view.SetImageBitmap(bitmap));
                }
                catch (Exception e)
                {
                    Console.WriteLine("Glide: " + _url + " failed: " + e.Message);
                }
                finally
                {
                    Host.EndWork();
                }
            });
        }
    }
}
