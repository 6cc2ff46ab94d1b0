/*
 * Gives fixed storage locations. These are the public Pictures directory, a logo file inside it,
 * and the app's Personal folder.
 */
using System;
using System.IO;
using Android.OS;
using Android.Support.V7.Widget;
using Environment = Android.OS.Environment;

namespace SydaNex.Helpers
{
    public class FilenameHelper
    {
        public static string Logo = "logo.jpg";

        public static string LogoPath
        {
            get
            {
                // Worked out on each read, so a new value assigned to the static Logo field shows
                // up at once.
                return Path.Combine(PicturesFolder, Logo);
            }
        }
        
        public static string PicturesFolder
        {
            get
            {
                return Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures).AbsolutePath;
            }
        }
        
        public static string DocumentPath
        {
            get
            {
                // The same Personal folder holds LocalDbAndroid's database file.
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
        }
    }
}
