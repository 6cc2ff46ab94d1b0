/*
 * Shows one camera with two tabs: a live stream in a WebView, and a list of archive recordings for
 * a chosen day. The tab buttons toggle the two layouts and their colours, and the live tab is
 * selected at start. The chosen day is kept in a FilterCameraModel stored in the local database.
 * It is read back during setup, then used by the load step and by the date picker to fetch that
 * day's records through VideoUrlGenerate, which feed a VideoArchiveAdapter. Picking a new date
 * saves it and fetches the records again on a background thread.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using SydaNex.Activity.Fragments;
using SydaNex.Activity.Supers;
using SydaNex.Adapters;
using SelreDex.Models;
using Shared.Models;
using Shared.Models.Video;
using Shared.WebService;
using static Android.App.DatePickerDialog;
using Activity = Android.App.Activity;

namespace SydaNex.Activity
{
    [Android.App.Activity(Theme = "@style/MyCustomTheme", Label = "SydaNex", Icon = "@drawable/icon", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class VideoCardActivity : ReturnActivity
    {
        private readonly List<string> _qualities = new List<string> { "360p", "640p", "720p", "1280p", "1600p" };

        protected override int ResourceId => Resource.Layout.VideoCardLayout;

        protected override string TitleBat => "";

        private LinearLayout _arhiveLayout;
        private LinearLayout _onlineLayout;

        private Button _onlineButton;
        private Button _arhiveButton;

        private TextView _dateTextView;

        private FilterCameraModel _filterModel;
        private RecyclerView _recordsRecyclerView;
        private WebView _onlineWebView;
        private Spinner _spinner;

        private int _cameraId;
        private string _cameraName;
        private Records _records;

        /// <summary>
        /// These fields hold the day the archive shows. They are set from the saved filter during
        /// setup or from the picker, and they build the 00:00 to 23:59 range for the fetch.
        /// </summary>
        private int _year;
        private int _month;
        private int _day;
        
        protected override void LoadSuncElements()
        {
            base.LoadSuncElements();
            int.TryParse(Intent.GetStringExtra("id"), out _cameraId);
            _cameraName = Intent.GetStringExtra("title");

            if (SupportActionBar != null)
                SupportActionBar.Title = _cameraName ?? "";

            _onlineButton = FindViewById<Button>(Resource.Id.OnlineButton);
            _arhiveButton = FindViewById<Button>(Resource.Id.ArhiveButton);
            _onlineLayout = FindViewById<LinearLayout>(Resource.Id.OnlineLayout);
            _arhiveLayout = FindViewById<LinearLayout>(Resource.Id.ArhiveLayout);

            _arhiveButton.Click += (sender, args) =>
            {
                HideOnline();
                ShowArchive();
                SetColorButton(_arhiveButton, _onlineButton);
            };
            _onlineButton.Click += (sender, args) =>
            {
                HideArchive();
                ShowOnline();
                SetColorButton(_onlineButton, _arhiveButton);
            };

            // Runs the online handler once, so the live layout is visible, the archive layout
            // hidden and the buttons coloured before any user input.
            _onlineButton.PerformClick();


            _dateTextView = FindViewById<TextView>(Resource.Id.DateView);
            var dateLayout = FindViewById<LinearLayout>(Resource.Id.DateLayout);
            {
                // Removing the handler before adding it keeps a single handler attached, even if
                // this setup runs again on the same layout.
                dateLayout.Click -= DateSelect_OnClick_From;
                dateLayout.Click += DateSelect_OnClick_From;
            }

            _filterModel = CommonDb.GetDb().GetFirstItem<FilterCameraModel>();
            // Without a saved filter, the date fields stay 0 and the date text keeps its layout
            // value. LoadAsyncElements then creates an empty filter and skips the fetch.
            if (_filterModel != null)
            {
                _year = _filterModel.Start.Year;
                _month = _filterModel.Start.Month;
                _day = _filterModel.Start.Day;
                // With ru-RU, "d MMMM" gives only the day and the month name.
                // DateSelect_OnClick_From later parses this text back into a date.
                _dateTextView.Text = _filterModel.Start.ToString("d MMMM", System.Globalization.CultureInfo.CreateSpecificCulture("ru-RU"));
            }


            _recordsRecyclerView = FindViewById<RecyclerView>(Resource.Id.Records);

            LinearLayoutManager mLayoutManager = new LinearLayoutManager(this);
            _recordsRecyclerView.SetLayoutManager(mLayoutManager);

            _onlineWebView = FindViewById<WebView>(Resource.Id.OnlineWebView);
            _spinner = FindViewById<Spinner>(Resource.Id.QualitySpinner);

            // The quality spinner starts hidden on this screen. If a selection is made, its
            // handler reloads the live stream, not the archive, at the picked quality.
            _spinner.Visibility = ViewStates.Gone;
            _spinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, _qualities);
            _spinner.ItemSelected += OnSpinnerOnItemSelected;
        }

        private void OnSpinnerOnItemSelected(object o, AdapterView.ItemSelectedEventArgs itemSelectedEventArgs)
        {
            bool result = int.TryParse(_qualities[itemSelectedEventArgs.Position].TrimEnd('p'), out int value);
            if (!result)
                return;

            var generator = new VideoUrlGenerate();
            _onlineWebView.LoadUrl(generator.GenerateVideoString(_cameraId, value, 24));
        }

        protected override void LoadAsyncElements()
        {
            base.LoadAsyncElements();
            // The new empty filter gives the date-picker callback an object to write Start into.
            // _records stays null, so SetDatasAfterLoad hides the list.
            if (_filterModel == null)
            {
                _filterModel = new FilterCameraModel();
                return;
            }

            var generator = new VideoUrlGenerate();
            // Relies on _year, _month and _day having been set from the saved filter in
            // LoadSuncElements.
            _records = generator.GetListRecordsWithFilterOutOfRange(
                _cameraId,
                new DateTime(_year, _month, _day, 0, 0, 0),
                new DateTime(_year, _month, _day, 23, 59, 0));
        }

        protected override void SetDatasAfterLoad()
        {
            base.SetDatasAfterLoad();

            var generator = new VideoUrlGenerate();
            // The live stream starts at quality 360, the same value the first spinner entry
            // yields.
            var str = generator.GenerateVideoString(_cameraId, 360, 24);

            _onlineWebView.SetWebViewClient(new WebViewClient());
            _onlineWebView.SetWebChromeClient(new WebChromeClient());
            _onlineWebView.Settings.JavaScriptEnabled = true;
            _onlineWebView.Settings.SetPluginState(WebSettings.PluginState.On);
            _onlineWebView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            _onlineWebView.Settings.LoadWithOverviewMode = true;
            _onlineWebView.Settings.UseWideViewPort = true;
            _onlineWebView.VerticalScrollBarEnabled = true;
            _onlineWebView.HorizontalScrollBarEnabled = true;
            _onlineWebView.LoadUrl(str);


            // A null _records (no saved date, or a null result from the generator) hides the list
            // instead of showing an empty one.
            if (_records == null)
            {
                _recordsRecyclerView.Visibility = ViewStates.Gone;
                return;
            }

            _recordsRecyclerView.Visibility = ViewStates.Visible;
            _recordsRecyclerView.SetAdapter(new VideoArchiveAdapter(this, _records.Record, _cameraId, _cameraName));
        }

        private void SetColorButton(Button on, Button off)
        {
            // The inactive button gets coloured text on a fully transparent background (alpha 0);
            // the active one gets light text on a solid fill.
            off.SetTextColor(new Color(0, 161, 77));
            off.SetBackgroundColor(new Color(0, 0, 0, 0));
            on.SetTextColor(new Color(241, 241, 241));
            on.SetBackgroundColor(new Color(0, 161, 75));
        }

        private void ShowOnline()
        {
            // Skips the write when the layout is already in the wanted state. HideOnline,
            // ShowArchive and HideArchive follow the same pattern.
            if (_onlineLayout.Visibility == ViewStates.Visible)
                return;

            _onlineLayout.Visibility = ViewStates.Visible;
        }

        private void ShowArchive()
        {
            if (_arhiveLayout.Visibility == ViewStates.Visible)
                return;

            _arhiveLayout.Visibility = ViewStates.Visible;
        }

        private void HideOnline()
        {
            if (_onlineLayout.Visibility == ViewStates.Gone)
                return;

            _onlineLayout.Visibility = ViewStates.Gone;
        }

        private void HideArchive()
        {
            if (_arhiveLayout.Visibility == ViewStates.Gone)
                return;

            _arhiveLayout.Visibility = ViewStates.Gone;
        }

        private void DateSelect_OnClick_From(object sender, EventArgs e)
        {
            DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (DateTime time)
            {
                _year = time.Year;
                _month = time.Month;
                _day = time.Day;
                // The picked day becomes the only FilterCameraModel row: all rows are deleted and
                // Id is reset to 0 before saving, so GetFirstItem finds this date on the next
                // visit.
                _filterModel.Start = time;
                ILocalDb db = CommonDb.GetDb();
                db.DeleteAll<FilterCameraModel>();
                _filterModel.Id = 0;
                db.SaveItem(_filterModel);
                _dateTextView.Text = time.ToString("d MMMM", System.Globalization.CultureInfo.CreateSpecificCulture("ru-RU"));
                ShowLoaderInMainThread();
                // The fetch runs on a background thread and overwrites _records. The list and the
                // loader are updated back on the UI thread.
                new Java.Lang.Thread(() =>
                {
                    var generator = new VideoUrlGenerate();

                    _records = generator.GetListRecordsWithFilterOutOfRange(
                        _cameraId,
                        new DateTime(_year, _month, _day, 0, 0, 0),
                        new DateTime(_year, _month, _day, 23, 59, 0));
                    RunOnUiThread(() =>
                    {
                        if (_records != null)
                        {
                            _recordsRecyclerView.Visibility = ViewStates.Visible;
                            _recordsRecyclerView.SetAdapter(new VideoArchiveAdapter(this, _records.Record, _cameraId, _cameraName));
                        }
                        else
                        {
                            _recordsRecyclerView.Visibility = ViewStates.Gone;
                        }

                        DissmissLoaderInMainThread();
                    });
                }).Start();
            });

            // The placeholder text means no date has been picked yet, so the picker opens on
            // today. Otherwise the shown text, which has no year, is parsed with ru-RU, and
            // DateTime.Parse fills in the current year.
            DateTime date = _dateTextView.Text == "Выберите дату" ? DateTime.Now : DateTime.Parse(_dateTextView.Text, System.Globalization.CultureInfo.CreateSpecificCulture("ru-RU"));
            // frag is passed as the date-set listener. DatePickerDialog counts months from 0,
            // hence Month - 1, so March (3) is passed as 2.
            DatePickerDialog dialog = new DatePickerDialog(this, frag, date.Year, date.Month - 1,date.Day);

            // Because the dialog is not cancelable, back presses and taps outside it do not close
            // it.
            dialog.SetCancelable(false);
            dialog.Show();
        }
    }
}
