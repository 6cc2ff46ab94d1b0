using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using DalleVia.Helpers;
using SydaNex.Activity;
using SydaNex.Activity.Fragments;
using SydaNex.Activity.Fragments.Super;
using SydaNex.Activity.ImageSlider;
using SydaNex.Adapters;
using SydaNex.Helpers;
using SydaNex.Models;
using Xunit;

namespace SydaNex.Tests
{
    /// <summary>The phone call and the view helpers that no screen calls, run on the Android stand-in in this process.</summary>
    public class HelperTests
    {
        /// <summary>
        /// Host.Start gets the app's assembly through its Resource type, and string extras are put
        /// into the intent. Host.Pump(5000) runs before Host.Top is cast to T, and the cast throws
        /// if another activity is on top.
        /// </summary>
        internal static T Launch<T>(params (string Name, string Value)[] extras) where T : Android.App.Activity
        {
            Host.Start(typeof(Resource).Assembly);
            var intent = new Intent(null, typeof(T));
            foreach (var (name, value) in extras)
                intent.PutExtra(name, value);
            Host.StartActivity(intent);
            Host.Pump(5000);
            return (T)Host.Top;
        }

        /// <summary>
        /// The newest recorded dialog; the cast throws if it is not an AlertDialog.
        /// </summary>
        private static AlertDialog TopDialog => (AlertDialog)Host.Dialogs.Last();

        [Fact]
        public void CallListAsksToChooseThenToConfirmAndHandsOnTheDialIntent()
        {
            var activity = Launch<LoginActivity>();
            var started = new List<Intent>();
            var dialogs = Host.Dialogs.Count;
            // An empty number list must open no dialog, so the dialog count stays the same.
            CallHelper.CallList(new List<string>(), activity, started.Add);
            Assert.Equal(dialogs, Host.Dialogs.Count);

            // With two numbers, a chooser lists them. Pick(1) takes the second and opens a
            // confirmation, and no intent is handed on until its neutral button is pressed.
            CallHelper.CallList(new List<string> { "+71111111111", "+72222222222" }, activity, started.Add);
            Assert.Equal("Выберите номер телефона", TopDialog.Title);
            Assert.Equal(new[] { "+71111111111", "+72222222222" }, TopDialog.Items);
            TopDialog.Pick(1);
            Assert.Equal("Позвонить по номеру +72222222222?", TopDialog.Message);
            Assert.Empty(started);
            TopDialog.Press("neutral");
            var intent = Assert.Single(started);
            // ActionDial with a tel: URI opens the dialer with the number rather than placing the
            // call.
            Assert.Equal((Intent.ActionDial, "tel:+72222222222"), (intent.Action, intent.Data.ToString()));

            // A single number skips the chooser and goes straight to the confirmation. Pressing
            // the negative button leaves only the one earlier intent.
            CallHelper.CallList(new List<string> { "+73333333333" }, activity, started.Add);
            Assert.Equal("Позвонить по номеру +73333333333?", TopDialog.Message);
            TopDialog.Press("negative");
            Assert.Single(started);
        }

        [Fact]
        public void TheKeyboardIsCheckedAndHiddenForTheFocusedField()
        {
            var activity = Launch<LoginActivity>();
            // CheckKeyboard starts false. It turns true once a field is focused and Host reports
            // the keyboard shown, and both HideKeyboard overloads must clear it.
            Assert.False(KeyboardHelper.CheckKeyboard(activity));
            var email = activity.FindViewById<EditText>(Resource.Id.EmailInput);
            email.RequestFocus();
            Host.KeyboardShown = true;
            Assert.True(KeyboardHelper.CheckKeyboard(activity));
            KeyboardHelper.HideKeyboard(activity);
            Assert.False(KeyboardHelper.CheckKeyboard(activity));
            Host.KeyboardShown = true;
            KeyboardHelper.HideKeyboard(email, activity);
            Assert.False(KeyboardHelper.CheckKeyboard(activity));
        }

        [Fact]
        public void ListsAreSizedToTheirRows()
        {
            var activity = Launch<LoginActivity>();
            var list = new ListView(activity) { LayoutParameters = new ViewGroup.LayoutParams(-1, -2) };
            list.Adapter = new ArrayAdapter<string>(activity, Resource.Layout.SpinnerItem, new[] { "a", "b\nc", "d" });
            // As the expected values show, each SpinnerItem text line measures 48, so "b\nc" is
            // 96. The height is the rows, one divider between each pair (2 for 3 rows) and the
            // extra 10 passed in.
            ListViewHelper.SetListViewHeightBasedOnChildren(list, 10);
            Assert.Equal(48 + 96 + 48 + 2 * list.DividerHeight + 10, list.LayoutParameters.Height);

            var recycler = new RecyclerView(activity) { LayoutParameters = new ViewGroup.LayoutParams(-1, -1) };
            recycler.SetAdapter(new RowsAdapter(activity, "a\nb\nc", "d"));
            // The recycler height is the plain sum of its rows: 3 × 48 for "a\nb\nc" plus 48 for
            // "d", with no dividers or extra.
            ListViewHelper.SetListViewHeightBasedOnChildren(recycler);
            Assert.Equal(144 + 48, recycler.LayoutParameters.Height);

            var expandable = new ExpandableList(activity) { LayoutParameters = new ViewGroup.LayoutParams(-1, 100) };
            expandable.Adapter = new ArrayAdapter<string>(activity, Resource.Layout.SpinnerItem, new[] { "a", "b", "c" });
            // Measuring exactly at 100 high must still write the full content height, 3 rows and 2
            // dividers, into LayoutParameters.
            expandable.Measure(View.MeasureSpec.MakeMeasureSpec(300, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(100, MeasureSpecMode.Exactly));
            Assert.Equal(3 * 48 + 2 * expandable.DividerHeight, expandable.LayoutParameters.Height);
        }

        [Fact]
        public void CounterRowsAreBoldWithTheirPadding()
        {
            var activity = Launch<LoginActivity>();
            var adapter = new AddCounterAdapter(activity, Resource.Layout.SpinnerItem, new[] { "Электричество", "Вода" });
            // Both views are built with no convertView and no parent. The row uses padding 16 left
            // and 0 right, the drop-down uses 20 on both sides, and both are bold.
            var row = (TextView)adapter.GetView(1, null, null);
            Assert.Equal(("Вода", Typeface.DefaultBold, 16, 0), (row.Text, row.Typeface, row.PaddingLeft, row.PaddingRight));
            var dropDown = (TextView)adapter.GetDropDownView(0, null, null);
            Assert.Equal(("Электричество", Typeface.DefaultBold, 20, 20), (dropDown.Text, dropDown.Typeface, dropDown.PaddingLeft, dropDown.PaddingRight));
        }

        [Fact]
        public void TheDatePickerOpensOnTodayAndHandsOnTheDateSet()
        {
            var activity = Launch<LoginActivity>();
            DateTime? picked = null;
            DatePickerFragment.NewInstance(date => picked = date).Show(activity.FragmentManager, DatePickerFragment.TAG);
            var dialog = (DatePickerDialog)Host.Dialogs.Last();
            var today = DateTime.Now;
            // DatePicker months are zero-based, so today's month is compared minus one.
            Assert.Equal((today.Year, today.Month - 1, today.Day), (dialog.DatePicker.Year, dialog.DatePicker.Month, dialog.DatePicker.DayOfMonth));
            // Month 0 set on the picker reaches the callback as month 1 of a DateTime.
            dialog.SetDate(2027, 0, 31);
            Assert.Equal(new DateTime(2027, 1, 31), picked);
        }

        [Fact]
        public async Task CheckStrToastsTheErrorAnswersAndKeepsTheOthers()
        {
            // Reading Env.Servers starts the shared servers and sets the proxy, so Login reaches
            // them with State's account.
            var servers = Env.Servers;
            await AuthorizeHelper.Login(Servers.State.Email, Servers.State.Password);
            var activity = Launch<VideoListActivity>();
            var probe = new ProbeFragment();
            activity.FragmentManager.BeginTransaction().Replace(Resource.Id.FrameLayout, probe).Commit();
            Host.Pump(3000);
            // Toasts from the launch are cleared before the checks.
            Host.Toasts.Clear();
            // "NotInternet" and "Incorrect" return false with their own toasts. The named file is
            // not written for the error answer, as the File.Exists check below confirms.
            Assert.False(probe.Check("NotInternet", "answer.json"));
            Assert.Equal("Ошибка! Возможно, нет доступа в интернет", Assert.Single(Host.Toasts));
            Assert.False(probe.Check("Incorrect"));
            Assert.Equal("Ошибка, сообщите в поддержку", Assert.Single(Host.Toasts));
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "answer.json");
            Assert.False(File.Exists(file));
            // A success answer with a file name is written under the Personal folder, which Init
            // placed inside the temporary HOME. Without a file name, the answer is accepted and
            // the file keeps its earlier content.
            Assert.True(probe.Check("{\"Success\":true}", "answer.json"));
            Assert.Equal("{\"Success\":true}", File.ReadAllText(file));
            Assert.True(probe.Check("other"));
            Assert.Equal("{\"Success\":true}", File.ReadAllText(file));
        }

        [Fact]
        public void ATouchWithAMissingPointerIsNotIntercepted()
        {
            var activity = Launch<LoginActivity>();
            // The bits from 8 up hold the pointer index, so this is a PointerDown for pointer 1,
            // while Obtain builds an event with a single pointer. Both slider views must return
            // false for it.
            var touch = MotionEvent.Obtain(0, 0, MotionEventActions.PointerDown | (MotionEventActions)(1 << 8), 10, 10, 0);
            Assert.False(new SliderDrawerLayout(activity).OnInterceptTouchEvent(touch));
            Assert.False(new SliderViewPager(activity).OnInterceptTouchEvent(touch));
            var drawer = new SliderDrawerLayout(activity);
            // By contrast, an open drawer must intercept an ordinary Down.
            drawer.OpenDrawer((int)GravityFlags.Left);
            Assert.True(drawer.OnInterceptTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 10, 10, 0)));
        }

        /// <summary>
        /// CheckStr is protected on BaseFragment, so this subclass supplies a title and the log
        /// layout and makes CheckStr callable.
        /// </summary>
        private class ProbeFragment : BaseFragment
        {
            protected override string SupportTitle => "Проба";
            protected override int LayoutResId => Resource.Layout.fragment_log;

            public bool Check(string str, string filename = null) => CheckStr(str, filename);
        }

        /// <summary>
        /// Each position is its own view type, so OnCreateViewHolder receives the position and
        /// builds a TextView with that row's text. That leaves nothing for OnBindViewHolder to do.
        /// </summary>
        private class RowsAdapter : RecyclerView.Adapter
        {
            private readonly Context _context;
            private readonly string[] _texts;

            public RowsAdapter(Context context, params string[] texts)
            {
                _context = context;
                _texts = texts;
            }

            public override int ItemCount => _texts.Length;

            public override int GetItemViewType(int position) => position;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) =>
                new Holder(new TextView(_context) { Text = _texts[viewType] });

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
            }

            private class Holder : RecyclerView.ViewHolder
            {
                public Holder(View itemView) : base(itemView)
                {
                }
            }
        }
    }
}
