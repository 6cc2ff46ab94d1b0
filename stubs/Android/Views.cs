// Stand-in for Android.Views: the view tree, measuring, the layout inflater that reads the app's
// layout files (widget names, full class names of custom views, <include>, ids, text, visibility,
// layout params by parent), menus, touch events and the soft keyboard. Views write themselves as
// text for the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Left = 3,
        Right = 5
    }

    [Flags]
    public enum SoftInput
    {
        AdjustPan = 32
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648
    }

    public enum MotionEventActions
    {
        Down = 0,
        PointerDown = 5
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
    }

    public class MenuItem : IMenuItem
    {
        public MenuItem(int itemId, string title = null)
        {
            ItemId = itemId;
            Title = title;
        }

        public int ItemId { get; }
        public string Title { get; }
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private float _x;

        public MotionEventActions Action { get; private set; }
        public int PointerCount => 1;
        public int ActionIndex => ((int)Action & 0xff00) >> 8;

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            return new MotionEvent { Action = action, _x = x };
        }

        public float GetX(int pointerIndex)
        {
            if (pointerIndex < 0 || pointerIndex >= PointerCount)
                throw new Java.Lang.IllegalArgumentException("pointerIndex out of range");
            return _x;
        }
    }

    public class View : Java.Lang.Object
    {
        private static readonly IBinder Token = new Binder();

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            var set = (AttributeSet)attrs;
            var id = set.Get("id");
            if (id != null)
                Id = Host.ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            var visibility = set.Get("visibility");
            if (visibility != null)
                Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
        }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public ViewStates Visibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public bool Clickable { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int Width { get; internal set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public IBinder WindowToken => Token;
        internal string Background { get; private set; }

        public event EventHandler Click;

        public bool PerformClick()
        {
            if (Click == null)
                return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public bool RequestFocus()
        {
            // This stub gives focus to any view and returns true. Android's requestFocus returns
            // false and leaves focus unchanged for a view that is not focusable, visible or
            // enabled.
            Host.Focus = this;
            return true;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetBackgroundResource(int resid) => Background = Host.ResourceName("Drawable", resid);

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = color.ToString();

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Unspecified gives the content's height, and AtMost gives the smaller of that height
            // and the spec size. Android's default onMeasure takes the spec size for AtMost and
            // the suggested minimum for Unspecified.
            var height = ContentHeight();
            var size = MeasureSpec.GetSize(heightMeasureSpec);
            var mode = MeasureSpec.GetMode(heightMeasureSpec);
            if (mode == MeasureSpecMode.Exactly)
                height = size;
            else if (mode == MeasureSpecMode.AtMost)
                height = Math.Min(height, size);
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), height);
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        /// <summary>The height the view's content takes when nothing bounds it.</summary>
        internal virtual int ContentHeight() => 0;

        /// <summary>
        /// This stub does nothing here. On Android, this call schedules a new measure and layout
        /// pass over the tree.
        /// </summary>
        public void RequestLayout()
        {
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id)
        {
            var found = new List<View>();
            Collect(v => v.Id == id, found, false);
            return found.FirstOrDefault();
        }

        internal virtual void Collect(Func<View, bool> match, List<View> found, bool visibleOnly = true)
        {
            if (visibleOnly && Visibility != ViewStates.Visible)
                return;
            if (match(this))
                found.Add(this);
        }

        internal virtual void Describe(StringBuilder sb, int depth)
        {
            if (Visibility != ViewStates.Visible)
                return;
            var details = Details();
            var shown = Id != -1 || details.Length > 0;
            if (shown)
            {
                var id = Id == -1 ? "" : " #" + (Host.ResourceName("Id", Id) ?? (Id == Android.Resource.Id.Text1 ? "text1" : Id.ToString()));
                sb.AppendLine("│ " + new string(' ', depth * 2) + GetType().Name + id + details);
            }
            DescribeChildren(sb, shown ? depth + 1 : depth);
        }

        internal virtual void DescribeChildren(StringBuilder sb, int depth)
        {
        }

        internal virtual string Details()
        {
            var text = "";
            if (LayoutParameters is FrameLayout.LayoutParams frame && frame.Gravity != GravityFlags.NoGravity)
                text += " gravity=" + frame.Gravity;
            if (Background != null)
                text += " bg=" + Background;
            if (Host.Focus == this)
                text += " (focused)";
            return text;
        }

        public static class MeasureSpec
        {
            private const int ModeMask = unchecked((int)0xC0000000);

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => _children[index];

        public void AddView(View child) => _children.Add(child);

        public void RemoveView(View view) => _children.Remove(view);

        public void RemoveAllViews() => _children.Clear();

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        internal virtual LayoutParams GenerateLayoutParams(AttributeSet attrs) => new LayoutParams(attrs);

        internal override int ContentHeight()
        {
            // Every kind of group sums its children's heights as if they were stacked in one
            // column. On Android, each layout class measures its children in its own way.
            var height = 0;
            foreach (var child in _children.Where(c => c.Visibility != ViewStates.Gone))
            {
                MeasureChild(child);
                height += child.MeasuredHeight;
            }
            return height;
        }

        /// <summary>Measures a child at the height its layout params ask for, else at its content's.</summary>
        internal static void MeasureChild(View child)
        {
            var height = child.LayoutParameters?.Height ?? 0;
            child.Measure(0, height > 0 ? MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly) : 0);
        }

        internal override void Collect(Func<View, bool> match, List<View> found, bool visibleOnly = true)
        {
            if (visibleOnly && Visibility != ViewStates.Visible)
                return;
            base.Collect(match, found, visibleOnly);
            foreach (var child in _children.ToList())
                child.Collect(match, found, visibleOnly);
        }

        internal override void DescribeChildren(StringBuilder sb, int depth)
        {
            foreach (var child in _children.ToList())
                child.Describe(sb, depth);
        }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            internal LayoutParams(AttributeSet attrs) : this(attrs.Size("layout_width"), attrs.Size("layout_height"))
            {
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private static Dictionary<string, Type> _widgets;
        private readonly Context _context;

        private LayoutInflater(Context context)
        {
            _context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view;
            if (resource == Android.Resource.Layout.SimpleSpinnerDropDownItem)
            {
                // A bare TextView with id text1 stands in for the framework's drop-down item
                // layout, which on Android is a CheckedTextView.
                view = new TextView(_context) { Id = Android.Resource.Id.Text1, LayoutParameters = new ViewGroup.LayoutParams(-1, -2) };
            }
            else
            {
                var name = Host.ResourceName("Layout", resource) ?? throw new ArgumentException("no layout " + resource);
                view = Build(Load("layout", name), root);
            }
            if (attachToRoot && root != null)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        internal static XElement Load(string folder, string name)
        {
            return XDocument.Load(Path.Combine(Host.ResourcesDir, folder, name + ".xml")).Root;
        }

        internal View Build(XElement element, ViewGroup parent)
        {
            var attrs = new AttributeSet(element);
            View view;
            if (element.Name.LocalName == "include")
            {
                var layout = attrs.Get("layout");
                var included = Load("layout", layout.Substring(layout.IndexOf('/') + 1));
                view = Build(included, parent);
                // Only the include's id is carried over. Android also applies the include's
                // visibility, and its layout_* attributes when both width and height are given.
                var id = attrs.Get("id");
                if (id != null)
                    view.Id = Host.ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
                return view;
            }
            view = (View)Activator.CreateInstance(Resolve(element.Name.LocalName), _context, attrs);
            if (parent != null)
                view.LayoutParameters = parent.GenerateLayoutParams(attrs);
            else if (attrs.Get("layout_width") != null)
                view.LayoutParameters = new ViewGroup.LayoutParams(attrs);
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                    group.AddView(Build(child, group));
            }
            return view;
        }

        private static Type Resolve(string tag)
        {
            if (tag.Contains('.'))
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(tag)).FirstOrDefault(t => t != null);
                if (type != null)
                    return type;
            }
            _widgets = _widgets ?? typeof(View).Assembly.GetTypes().Where(t => typeof(View).IsAssignableFrom(t))
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            // A dotted name that no assembly defines falls back to its last segment, and a name
            // with no stub type throws KeyNotFoundException. Android throws InflateException for
            // an unknown class.
            return _widgets[tag.Substring(tag.LastIndexOf('.') + 1)];
        }
    }

    /// <summary>The attributes of one element of a layout file.</summary>
    internal class AttributeSet : IAttributeSet
    {
        private readonly XElement _element;

        public AttributeSet(XElement element)
        {
            _element = element;
        }

        public string GetAttributeValue(string namespaceUri, string name) => _element.Attribute(XName.Get(name, namespaceUri))?.Value;

        public string Get(string name) => _element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;

        public int Size(string name)
        {
            var value = Get(name);
            if (value == null || value == "match_parent" || value == "fill_parent")
                return ViewGroup.LayoutParams.MatchParent;
            if (value == "wrap_content")
                return ViewGroup.LayoutParams.WrapContent;
            // Only leading digits are read and no unit is applied, so "16dp" gives 16, while a
            // reference such as "@dimen/x" throws FormatException. Android scales dp by screen
            // density and resolves references.
            return int.Parse(new string(value.TakeWhile(char.IsDigit).ToArray()));
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        NotAlways = 2
    }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>True while the soft keyboard is up for a focused text field.</summary>
        public bool IsActive => Host.KeyboardShown;

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            Host.KeyboardShown = false;
            return true;
        }

        public void HideSoftInputFromInputMethod(IBinder token, HideSoftInputFlags flags)
        {
            Host.KeyboardShown = false;
        }
    }
}
