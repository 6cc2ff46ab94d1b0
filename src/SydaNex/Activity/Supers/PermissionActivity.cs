/*
 * Activity base that asks at creation for storage and internet permissions, plus any a subclass
 * lists. It requests only the ones not yet granted, all under one fixed request code, and the
 * splash screen is skipped entirely.
 */
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Widget;
using DalleVia.Activity;

namespace SydaNex.Activity.Supers
{
    public class PermissionActivity : AppCompatActivity
    {
        /// <summary>
        /// Code passed with the permission request, so subclasses can recognise its result.
        /// </summary>
        protected const int RequestCode = 9332;

        /// <summary>
        /// Subclasses override this to add permissions. The returned list is appended to, so a
        /// fixed-size list such as an array would throw on Add.
        /// </summary>
        protected virtual IList<string> Permissions => null;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SendPermission();
        }
        
        private void SendPermission()
        {
            // Exact type comparison: a subclass of SplashScreenActivity still requests
            // permissions.
            if (typeof(SplashScreenActivity) == GetType())
            {
                return;
            }
            var permissions = Permissions ?? new List<string>();
            permissions.Add(Manifest.Permission.ReadExternalStorage);
            permissions.Add(Manifest.Permission.WriteExternalStorage);
            permissions.Add(Manifest.Permission.Internet);
            // Keeps only permissions not yet granted. If all are granted, no dialog is shown.
            var permissionsRequired = permissions.Where(w => ContextCompat.CheckSelfPermission(this, w) != Android.Content.PM.Permission.Granted).ToArray();
            if (permissionsRequired.Any())
            {
                ActivityCompat.RequestPermissions(this,permissionsRequired, RequestCode);
            }
        }
    }
}
