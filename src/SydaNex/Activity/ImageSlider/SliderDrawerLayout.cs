/*
 * Drawer layout that treats an IllegalArgumentException thrown while intercepting a touch as "not
 * intercepted". It prints the stack trace and returns false, so the touch goes on to the child
 * views instead of crashing the app.
 */
using Android.Content;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace SydaNex.Activity.ImageSlider
{
    public class SliderDrawerLayout : DrawerLayout
    {
        public SliderDrawerLayout(Context context) : base(context)
        { }

        public SliderDrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        { }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            try
            {
                return base.OnInterceptTouchEvent(ev);
            }
            catch (Java.Lang.IllegalArgumentException e)
            {
                e.PrintStackTrace();
                return false;
            }
        }
    }
}
