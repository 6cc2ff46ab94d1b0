/*
 * Plays an archived stretch of one camera's video in a WebView. The camera id, title, and start
 * and end times arrive as string extras on the Intent. VideoUrlGenerate builds the page URL from
 * that range: first at quality 360, then again each time the user picks another entry in the
 * quality spinner.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using SydaNex.Activity.Supers;
using Shared.WebService;

namespace SydaNex.Activity
{
    [Android.App.Activity(Theme = "@style/MyCustomTheme", Label = "SydaNex", Icon = "@drawable/icon", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class ShowVideoActivity : ReturnActivity
    {
        /// <summary>
        /// These are the spinner entries. The handler strips the trailing 'p' and parses the rest,
        /// so "720p" becomes 720. An entry without that shape fails the parse, and the pick is
        /// ignored.
        /// </summary>
        private readonly List<string> _qualities = new List<string> { "360p", "640p", "720p", "1280p", "1600p" };

        protected override int ResourceId => Resource.Layout.ShowVideoLayout;

        protected override string TitleBat => "";

        private WebView _webView;
        private Spinner _spinner;

        private Shared.Models.Video.FilterCameraModel _filter;
        private int _cameraId;
        private string _cameraName;

        private DateTime _startDateTime;
        private DateTime _endDateTime;
        
        protected override void LoadSuncElements()
        {
            base.LoadSuncElements();

            // A missing or non-numeric id leaves _cameraId at 0.
            bool result = int.TryParse(Intent.GetStringExtra("id"), out _cameraId);


            _cameraName = Intent.GetStringExtra("title");

            result = DateTime.TryParse(Intent.GetStringExtra("start"), out _startDateTime);
            result = DateTime.TryParse(Intent.GetStringExtra("end"), out _endDateTime);

            if (SupportActionBar != null)
                SupportActionBar.Title = _cameraName ?? "";

            // At this point result holds only the end-time parse. If it failed, setup stops here,
            // and the spinner and WebView are never wired.
            if (!result)
                return;

            _spinner = FindViewById<Spinner>(Resource.Id.QualitySpinner);
            _spinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, _qualities);
            _spinner.ItemSelected += OnSpinnerOnItemSelected;


            _webView = FindViewById<WebView>(Resource.Id.OnlineWebView);

            var generator = new VideoUrlGenerate();
            

            var url = generator.GenerateVideoStringFromToArchive(_startDateTime, _endDateTime, _cameraId, 360, 24);

            // A plain WebViewClient keeps page loads inside this WebView instead of handing them
            // to a browser. Overview mode with a wide viewport scales the page to the screen
            // width.
            _webView.SetWebViewClient(new WebViewClient());
            _webView.SetWebChromeClient(new WebChromeClient());
            _webView.Settings.JavaScriptEnabled = true;
            _webView.Settings.SetPluginState(WebSettings.PluginState.On);
            _webView.Settings.LoadWithOverviewMode = true;
            _webView.Settings.UseWideViewPort = true;
            _webView.VerticalScrollBarEnabled = true;
            _webView.HorizontalScrollBarEnabled = true;
            _webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            _webView.LoadUrl(url);
        }

        private void OnSpinnerOnItemSelected(object o, AdapterView.ItemSelectedEventArgs itemSelectedEventArgs)
        {
            // Position indexes _qualities directly, because the spinner's adapter was built from
            // that same list.
            bool result = int.TryParse(_qualities[itemSelectedEventArgs.Position].TrimEnd('p'), out int value);
            if (!result)
                return;

            var generator = new VideoUrlGenerate();
            _webView.LoadUrl(generator.GenerateVideoStringFromToArchive(_startDateTime, _endDateTime, _cameraId, value, 24));
        }
    }
}
