/*
 * Launcher screen with no layout of its own: once created, it opens the main screen when a user is
 * stored locally, otherwise the login screen, then finishes so Back does not return here.
 */
using Android.Content.PM;
using Android.OS;
using DalleVia.Helpers;
using SydaNex.Activity;
using SydaNex.Activity.Supers;

namespace DalleVia.Activity
{
    [Android.App.Activity(Theme = "@style/MyCustomTheme", Label = "SydaNex", Icon = "@drawable/icon", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreenActivity : PermissionActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(AuthorizeHelper.GetCurrentUser() != null ? typeof(MainActivity) : typeof(LoginActivity));
            Finish();
        }
    }
}
