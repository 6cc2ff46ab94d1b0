/*
 * Sets a list's height to the total height of its rows, so it can sit inside another scrolling
 * container without scrolling itself. The ListView overload measures every adapter row and adds
 * divider space plus an optional extra. The RecyclerView overload measures the child views it
 * already holds.
 */
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;

namespace SydaNex.Helpers
{
    public static class ListViewHelper
    {
        public static void SetListViewHeightBasedOnChildren(ListView listView, int addition = 0)
        {
            var adapter = listView.Adapter;

            if (adapter == null)
            {
                return;
            }

            // Measuring the width with Unspecified mode lets rows take their natural width.
            int desiredWidth = View.MeasureSpec.MakeMeasureSpec(listView.Width, MeasureSpecMode.Unspecified);

            int totalHeight = 0;
            View view = null;
            for (int i = 0; i < adapter.Count; i++)
            {
                // The previous view is passed back as convertView, so the adapter can reuse one
                // view for all measurements.
                view = adapter.GetView(i, view, listView);
                if (i == 0)
                {
                    view.LayoutParameters = new ViewGroup.LayoutParams(desiredWidth, ViewGroup.LayoutParams.WrapContent);
                }
                // A height spec of 0 means Unspecified with size 0, so each row reports its
                // natural height.
                view.Measure(desiredWidth, 0);
                totalHeight += view.MeasuredHeight;
            }

            ViewGroup.LayoutParams layoutParams = listView.LayoutParameters;
            // Three rows of 48 pixels, a 2-pixel divider and addition 10 give 144 + 2×2 + 10 =
            // 158.
            layoutParams.Height = totalHeight + (listView.DividerHeight * (adapter.Count - 1))+ addition;
            listView.LayoutParameters = layoutParams;
            listView.RequestLayout();
        }
        
        public static void SetListViewHeightBasedOnChildren(RecyclerView listView)
        {
            var adapter = listView.GetAdapter();

            if (adapter == null)
            {
                return;
            }

            // AtMost caps each child's width at the list's current width.
            int desiredWidth = View.MeasureSpec.MakeMeasureSpec(listView.Width, MeasureSpecMode.AtMost);

            int totalHeight = 0;
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                // This reads attached children by index, so it expects a laid-out child for every
                // item.
                var view = listView.GetChildAt(i);
                if (i == 0)
                {
                    view.LayoutParameters = new ViewGroup.LayoutParams(desiredWidth, ViewGroup.LayoutParams.WrapContent);
                }
                view.Measure(desiredWidth, 0);
                totalHeight += view.MeasuredHeight;
            }

            ViewGroup.LayoutParams layoutParams = listView.LayoutParameters;
            // No divider or extra space is added, so the height is the sum of the children alone.
            layoutParams.Height = totalHeight;
            listView.LayoutParameters = layoutParams;
            listView.RequestLayout();
        }
    }
}
