/*
 * Hides and checks the soft keyboard through the activity's InputMethodManager. Two of the methods
 * work from the focused view and swallow any exception. HideKeyboard(View, Activity) uses a view
 * the caller passes in and catches nothing.
 */
using System;
using Android.App;
using Android.Content;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Views;

namespace SydaNex.Helpers
{
    public static class KeyboardHelper
    {
        public static void HideKeyboard(Android.App.Activity activity)
        {
            try
            {
                View view = activity.CurrentFocus;
                // With no focused view there is no window token to use, so nothing is hidden.
                if (view != null)
                {
                    var imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
                    // NotAlways hides the keyboard only if the user did not open it explicitly.
                    // Each hide call is made twice, through both the window-token and
                    // input-method-token APIs.
                    imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.NotAlways);
                    imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.NotAlways);
                    imm.HideSoftInputFromInputMethod(view.WindowToken, HideSoftInputFlags.NotAlways);
                    imm.HideSoftInputFromInputMethod(view.WindowToken, HideSoftInputFlags.NotAlways);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public static void HideKeyboard(View view, Android.App.Activity activity)
        {
            var imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            // Flag 0 hides the keyboard whichever way it was opened. This overload lets exceptions
            // through, unlike the other.
            imm.HideSoftInputFromWindow(view.WindowToken, 0);
        }

        public static bool CheckKeyboard(Android.App.Activity activity)
        {
            try
            {
                View view = activity.CurrentFocus;
                if (view != null)
                {
                    var imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
                    // IsActive reports whether some view is active for input. Without a focused
                    // view, or on an exception, the result is false.
                    return imm.IsActive;
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return false;
        }
    }
}
