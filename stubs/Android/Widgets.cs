// Stand-in for Android.Widget and Android.Webkit: widgets that keep their state (text, colours,
// images, visibility), lists that create a row for each adapter item, a spinner that reports its
// first selection after layout, toasts, and a WebView that keeps the address it was given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        private string _text;

        /// <summary>
        /// Context and duration are ignored and nothing is drawn: Show prints the text and adds it
        /// to Host.Toasts, and Cancel removes it from there, while an Android toast hides itself
        /// after its Short or Long time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { _text = text };

        public void Show()
        {
            Console.WriteLine("toast: " + _text);
            Host.Toasts.Add(_text);
        }

        public void Cancel() => Host.Toasts.Remove(_text);
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Text = ((AttributeSet)attrs).Get("text") ?? "";
        }

        private string _text = "";

        public string Text
        {
            get => _text;
            set => _text = value ?? "";
        }
        public Color? TextColor { get; private set; }
        public Typeface Typeface { get; private set; }

        public void SetTextColor(Color color) => TextColor = color;

        /// <summary>
        /// The style is ignored here; Android uses it to choose or synthesize a bold or italic
        /// face.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

        internal override int ContentHeight() => 48 * (Text.Count(c => c == '\n') + 1);

        internal override string Details()
        {
            return $" \"{Text.Replace("\n", "\\n")}\"" + (TextColor == null ? "" : " color=" + TextColor) +
                   (Typeface == Typeface.DefaultBold ? " bold" : "") + base.Details();
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ImageView : View
    {
        private string _image;
        private Bitmap _bitmap;

        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetImageResource(int resId)
        {
            _image = Host.ResourceName("Drawable", resId);
            _bitmap = null;
        }

        public void SetImageBitmap(Bitmap bm)
        {
            _bitmap = bm;
            _image = null;
        }

        internal override int ContentHeight() => _bitmap?.Height ?? 0;

        internal override string Details()
        {
            return (_bitmap != null ? $" bitmap={_bitmap.Width}x{_bitmap.Height}" : _image != null ? " image=" + _image : "") + base.Details();
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(AttributeSet attrs) => new LayoutParams(attrs);

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            internal LayoutParams(AttributeSet attrs) : base(attrs)
            {
            }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(AttributeSet attrs) => new LayoutParams(attrs);

        internal override int ContentHeight()
        {
            var height = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                MeasureChild(GetChildAt(i));
                height = Math.Max(height, GetChildAt(i).MeasuredHeight);
            }
            return height;
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            internal LayoutParams(AttributeSet attrs) : base(attrs)
            {
                var gravity = attrs.Get("layout_gravity");
                if (gravity != null)
                    Gravity = (GravityFlags)Enum.Parse(typeof(GravityFlags), gravity, true);
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public interface IListAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface ISpinnerAdapter : IListAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, ISpinnerAdapter
    {
        public abstract int Count { get; }

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
    }

    public class ArrayAdapter<T> : BaseAdapter
    {
        private readonly Context _context;
        private readonly int _resource;
        private readonly IList<T> _objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            _context = context;
            _resource = textViewResourceId;
            _objects = objects;
        }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, (IList<T>)objects)
        {
        }

        public override int Count => _objects.Count;

        public T GetItem(int position) => _objects[position];

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(_context).Inflate(_resource, parent, false);
            var text = view as TextView ?? throw new InvalidOperationException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = _objects[position]?.ToString();
            return view;
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        private IListAdapter _adapter;

        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int DividerHeight { get; set; } = 1;

        public IListAdapter Adapter
        {
            get => _adapter;
            // All rows are built at once, each with a null convertView, and kept as children;
            // Android builds only the rows that fit during layout and reuses rows that scroll off.
            set
            {
                _adapter = value;
                RemoveAllViews();
                for (int i = 0; value != null && i < value.Count; i++)
                    AddView(value.GetView(i, null, this));
            }
        }

        internal override int ContentHeight() => base.ContentHeight() + DividerHeight * Math.Max(0, ChildCount - 1);
    }

    public class ExpandableListView : ListView
    {
        /// <summary>
        /// The handle and ownership are ignored and the context passed on is null; in
        /// Xamarin.Android this constructor wraps an existing Java object.
        /// </summary>
        public ExpandableListView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(null)
        {
        }

        public ExpandableListView(Context context) : base(context)
        {
        }

        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// defStyleAttr, and defStyleRes in the next constructor, are ignored; Android applies
        /// those default styles.
        /// </summary>
        public ExpandableListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public ExpandableListView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
        {
        }
    }

    public class Spinner : AdapterView
    {
        private ISpinnerAdapter _adapter;

        public Spinner(Context context) : base(context)
        {
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int SelectedItemPosition { get; private set; } = -1;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>Android selects the first item at the next layout after an adapter is set.</summary>
        public ISpinnerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                SelectedItemPosition = -1;
                if (value != null && value.Count > 0)
                    SetSelection(0);
            }
        }

        /// <summary>
        /// The position changes only when Host runs the posted action, so SelectedItemPosition
        /// keeps its old value right after this call; Android changes it at once and only calls
        /// listeners later.
        /// </summary>
        public void SetSelection(int position)
        {
            Host.Post(() =>
            {
                if (position == SelectedItemPosition)
                    return;
                SelectedItemPosition = position;
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));
            });
        }

        internal override string Details()
        {
            var selected = SelectedItemPosition >= 0 ? (_adapter.GetView(SelectedItemPosition, null, this) as TextView)?.Text : null;
            return $" selected=\"{selected}\" of {_adapter?.Count ?? 0}" + base.Details();
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
        }

        /// <summary>
        /// These can be set directly here; Android's Year, Month and DayOfMonth are read-only and
        /// change through UpdateDate or Init.
        /// </summary>
        public int Year { get; set; }
        public int Month { get; set; }
        public int DayOfMonth { get; set; }
    }
}

namespace Android.Webkit
{
    public class WebViewClient : Java.Lang.Object
    {
    }

    public class WebChromeClient : Java.Lang.Object
    {
    }

    public class WebSettings : Java.Lang.Object
    {
        public enum PluginState
        {
            On
        }

        public bool JavaScriptEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }

        public void SetPluginState(PluginState state)
        {
        }
    }

    /// <summary>Keeps the address it loads; no browser runs.</summary>
    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Url { get; private set; }
        public WebSettings Settings { get; } = new WebSettings();

        public void LoadUrl(string url)
        {
            Console.WriteLine("WebView loads " + url);
            Url = url;
        }

        /// <summary>
        /// This client and the one below are ignored, so no page callbacks ever reach them as they
        /// would on Android.
        /// </summary>
        public void SetWebViewClient(WebViewClient client)
        {
        }

        public void SetWebChromeClient(WebChromeClient client)
        {
        }

        internal override string Details() => " url=" + Url + base.Details();
    }
}
