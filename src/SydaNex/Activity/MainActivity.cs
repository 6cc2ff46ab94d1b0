/*
 * Hosts three tabs (video list, apartments and logs) in one FrameLayout, switched by a bar of
 * clickable layouts. Each tab key maps in _fragmentSets to an action that swaps in the matching
 * fragment and sets its icon. A click first resets all three icons through SetAllNone, then runs
 * that action. Fragments are created lazily on first use, and the same instances are reused on
 * later switches. The video list tab opens at start.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Shared.Helpers;
using Shared.Models;
using Shared.WebService;

namespace SydaNex.Activity
{
    using Fragments;
    using Supers;

    [Android.App.Activity(Theme = "@style/MyCustomTheme", Label = "SydaNex", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class MainActivity : BurgerActivity
    {
        /// <summary>
        /// These are the keys of _fragmentSets, so SetFragment(string) needs one of these exact
        /// three values.
        /// </summary>
        private const string VideoList = "VideoList";
        private const string Apartment = "Apartment";
        private const string Log = "Log";

        /// <summary>
        /// Creates the fragment on first read and caches it in the backing field, so switching back
        /// to a tab shows the same instance again rather than a new one.
        /// </summary>
        public Android.App.Fragment FragmentVideoList => _fragmentVideoList ?? (_fragmentVideoList = new VideoListFragment());
        public Android.App.Fragment FragmentApartment => _fragmentApartment ?? (_fragmentApartment = new ApartmentFragment());
        public Android.App.Fragment FragmentLog => _fragmentLog ?? (_fragmentLog = new LogFragment());

        protected override int ResourceId => Resource.Layout.activity_main;

        protected override string TitleBat => "Список видео";

        private Android.App.Fragment _fragmentVideoList;
        private Android.App.Fragment _fragmentApartment;
        private Android.App.Fragment _fragmentLog;
        private LinearLayout _videoListLayout;
        private LinearLayout _apartmentLayout;
        private LinearLayout _logLayout;
        private ImageView _videoListImage;
        private ImageView _apartmentImage;
        private ImageView _logImage;
        private Dictionary<string, Action> _fragmentSets;

        protected override void LoadSuncElements()
        {
            base.LoadSuncElements();
            // The lambdas read the image fields only when invoked, so building this map before the
            // FindViewById calls below still works.
            _fragmentSets = new Dictionary<string, Action>
            {
                { VideoList, () => {  SetFragment(FragmentVideoList, _videoListImage, Resource.Drawable.video); }},
                { Apartment, () => {  SetFragment(FragmentApartment, _apartmentImage, Resource.Drawable.apartment); } },
                { Log, () => {  SetFragment(FragmentLog, _logImage, Resource.Drawable.logs); } },
            };
            _videoListLayout = FindViewById<LinearLayout>(Resource.Id.VideoListLayout);
            _apartmentLayout = FindViewById<LinearLayout>(Resource.Id.ApartmentLayout);
            _logLayout = FindViewById<LinearLayout>(Resource.Id.LogLayout);
            _videoListImage = FindViewById<ImageView>(Resource.Id.VideoListImage);
            _apartmentImage = FindViewById<ImageView>(Resource.Id.ApartmentImage);
            _logImage = FindViewById<ImageView>(Resource.Id.LogImage);

            _videoListLayout.Click += (sender, args) =>
            {
                SetFragment(VideoList);
            };
            _apartmentLayout.Click += (sender, args) =>
            {
                SetFragment(Apartment);
            };
            _logLayout.Click += (sender, args) =>
            {
                SetFragment(Log);
            };
            // Must come after the image lookups, because SetAllNone and the tab action both
            // dereference the ImageView fields.
            SetFragment(VideoList);
        }

        private void SetFragment(string fragment)
        {
            SetAllNone();
            // An unknown key makes the dictionary indexer throw KeyNotFoundException; the ?. only
            // guards against a null action value.
            _fragmentSets[fragment]?.Invoke();
        }

        private void SetFragment(Android.App.Fragment fragment, ImageView view, int resource)
        {
            FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
            // Replace removes whatever fragment currently sits in FrameLayout and adds this one.
            // Commit schedules the change rather than running it at once.
            fragmentTransaction.Replace(Resource.Id.FrameLayout, fragment);
            fragmentTransaction.Commit();
            view.SetImageResource(resource);
        }

        private void SetAllNone()
        {
            _videoListImage.SetImageResource(Resource.Drawable.video);
            _apartmentImage.SetImageResource(Resource.Drawable.apartment);
            _logImage.SetImageResource(Resource.Drawable.logs);
        }
    }
}
