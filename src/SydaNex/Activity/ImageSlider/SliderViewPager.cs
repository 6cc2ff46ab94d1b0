/*
 * View pager that turns an IllegalArgumentException thrown during touch interception into "not
 * intercepted". It prints the stack trace and returns false, so the event reaches the child views
 * instead of ending the app.
 */
using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace SydaNex.Activity.ImageSlider
{
    public class SliderViewPager : ViewPager
    {
        public SliderViewPager(Context context) : base(context)
        { }

        public SliderViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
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
