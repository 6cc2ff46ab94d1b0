/*
 * Supplies string items to a spinner and restyles the label in both the closed view and the
 * drop-down rows. Both rows get a bold typeface but different padding.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace SydaNex.Adapters
{
    public class AddCounterAdapter : ArrayAdapter<string>
    {
        public AddCounterAdapter(Context context, int textViewResourceId, string[] objects) : base(context, textViewResourceId, objects) { }
        
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetView(position, convertView, parent);
            // The row layout given as textViewResourceId must contain a TextView with id
            // LabelTextSpinner, or this lookup finds nothing.
            var tv = view.FindViewById<TextView>(Resource.Id.LabelTextSpinner);
            tv.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
            // The closed spinner gets 16 pixels of left padding only. Drop-down rows below get 20
            // pixels on each side.
            tv.SetPadding(16, 0, 0, 0);
            return view;
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetDropDownView(position, convertView, parent);
            var tv = view.FindViewById<TextView>(Resource.Id.LabelTextSpinner);
            tv.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
            tv.SetPadding(20, 0, 20, 0);
            return view;
        }
    }
}
