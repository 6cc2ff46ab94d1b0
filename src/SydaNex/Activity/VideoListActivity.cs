/*
 * Camera list screen built on BurgerActivity, with its own layout and the title "Camera list".
 * After the base view setup, it places a VideoListFragment in the FrameLayout container, replacing
 * any fragment already there.
 */
using Android.Content.PM;
using Android.Views;
using SydaNex.Activity.Fragments;
using SydaNex.Activity.Supers;

namespace SydaNex.Activity
{
    [Android.App.Activity(Theme = "@style/MyCustomTheme", Label = "SydaNex", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class VideoListActivity : BurgerActivity
    {
        protected override int ResourceId => Resource.Layout.VideoListLayout;

        protected override string TitleBat => "Список камер";

        protected override void LoadSuncElements()
        {
            base.LoadSuncElements();
            FragmentManager.BeginTransaction().Replace(Resource.Id.FrameLayout, new VideoListFragment()).Commit();
        }
    }
}
