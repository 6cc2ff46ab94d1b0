/*
 * Base class for screens whose toolbar home button shows a burger icon and opens a left navigation
 * drawer. After the base class has loaded its synchronous elements, it finds the drawer layout and
 * the navigation view. It then fills the drawer header with the stored logo photo and the current
 * user's name, email and phone, and wires each menu item to a screen. Every menu choice starts its
 * target activity and calls FinishAffinity, so the new screen is left alone in the task. The exit
 * item logs the user out before showing the login screen.
 */
using System.Linq;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using SydaNex.Helpers;
using Refractored.Controls;
using Shared;
using DalleVia.Helpers;

namespace SydaNex.Activity.Supers
{
    public abstract class BurgerActivity : BaseActivity
    {
        /// <summary>
        /// Sealed, so no subclass can replace the burger drawable with another toolbar icon.
        /// </summary>
        protected sealed override int? ResourceBar { get; } = Resource.Drawable.burger;
        
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Hides the soft keyboard before the drawer slides in, so it does not stay
                    // open over the menu.
                    KeyboardHelper.HideKeyboard(this);
                    // Null-conditional because a layout without drawer_layout leaves MDrawerLayout
                    // null; the tap is still reported as handled.
                    MDrawerLayout?.OpenDrawer((int)GravityFlags.Left);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        
        protected override void LoadSuncElements()
        {
            base.LoadSuncElements();
            // Runs after base.LoadSuncElements, so whatever the base sets up is already in place
            // before the drawer lookups.
            OnCreateLeftMenu();
        }
        
        private void OnCreateLeftMenu()
        {
            MDrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            MLeftDrawer = FindViewById<NavigationView>(Resource.Id.left_drawer);
            if (MLeftDrawer != null)
            {
                var header = MLeftDrawer.GetHeaderView(0);
                // Any failure here is swallowed and leaves the header's default image. For
                // example, a missing logo file makes DecodeFile return null, and reading Height
                // then throws.
                try
                {
                    var profilePhoto = header.FindViewById<CircleImageView>(Resource.Id.profilePhoto);
                    var bitmap = Android.Graphics.BitmapFactory.DecodeFile(FilenameHelper.LogoPath);
                    // Crops the top-left square whose side is the shorter edge, then scales it to
                    // 64x64. For example, a 300x200 image becomes its left 200x200 square and is
                    // then shrunk.
                    var min = System.Math.Min(bitmap.Height, bitmap.Width);
                    bitmap = Android.Graphics.Bitmap.CreateBitmap(bitmap, 0, 0, min, min);
                    bitmap = Android.Graphics.Bitmap.CreateScaledBitmap(bitmap, 64, 64, false);
                    if (bitmap != null)
                    {
                        profilePhoto.SetImageBitmap(bitmap);
                    }
                }
                catch (System.Exception)
                {
                }
                SetUpDrawerContent(MLeftDrawer);
                // Name, email and phone are written into the same header view that holds the
                // photo.
                var user = AuthorizeHelper.GetCurrentUser();
                var view = MLeftDrawer.GetHeaderView(0);
                view.FindViewById<Android.Widget.TextView>(Resource.Id.fullNameTxt).Text = $"{user.Name} {user.Surname}";
                view.FindViewById<Android.Widget.TextView>(Resource.Id.mailTxt).Text = user.Email;
                view.FindViewById<Android.Widget.TextView>(Resource.Id.phoneTxt).Text = user.Phone;
            }
        }
        
        private void SetUpDrawerContent(NavigationView mLeftDrawer)
        {
            // Every listed item finishes all activities in the task after starting its target, so
            // Back cannot return to the previous screen.
            mLeftDrawer.NavigationItemSelected += (sender, e) =>
            {
                var select = e.MenuItem;
                switch (select.ItemId)
                {
                    case Resource.Id.nav_news:
                        StartActivity(typeof(VideoListActivity));
                        FinishAffinity();
                        break;
                    case Resource.Id.nav_my:
                        StartActivity(typeof(ApartmentActivity));
                        FinishAffinity();
                        break;
                    case Resource.Id.nav_channels:
                        StartActivity(typeof(LogsActivity));
                        FinishAffinity();
                        break;
                    case Resource.Id.nav_support:
                        StartActivity(typeof(RequestActivity));
                        FinishAffinity();
                        break;
                    case Resource.Id.nav_exit:
                        AuthorizeHelper.LogOut();
                        StartActivity(typeof(LoginActivity));
                        FinishAffinity();
                        break;
                }
                // Runs for every item, including IDs that match no case, so the drawer always
                // closes after a selection.
                MDrawerLayout.CloseDrawers();
            };
        }
    }
}
