/*
 * An ExpandableListView that measures itself tall enough to show all its rows instead of
 * scrolling. It then stores that height in its own layout parameters, which lets it sit inside an
 * outer scroll view. The constructors only forward to the base class.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace SydaNex.Models
{
    public class ExpandableList : ExpandableListView
    {
        /// <summary>
        /// The runtime uses this handle-based constructor when it wraps an existing Java object.
        /// </summary>
        public ExpandableList(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public ExpandableList(Context context)
            : base(context)
        {
        }

        public ExpandableList(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public ExpandableList(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        public ExpandableList(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // MeasureSpec keeps the mode in the top two bits. Shifting Int32.MaxValue right by two
            // gives a huge size that still fits, so AtMost lets the list grow to its full content
            // height.
            var expandSpec = MeasureSpec.MakeMeasureSpec(Int32.MaxValue >> 2, MeasureSpecMode.AtMost);
            base.OnMeasure(widthMeasureSpec, expandSpec);
            // Writing the measured height back into LayoutParameters fixes the view's height for
            // the parent's layout. This requires the layout parameters to exist already.
            LayoutParameters.Height = MeasuredHeight;
        }
    }
}
