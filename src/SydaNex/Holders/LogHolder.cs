/*
 * Looks up the five text views of a log row once, when the holder is made. LogAdapter then fills
 * the date, key, previous value, next value and type into these fields on every bind, without
 * searching the view tree again.
 */
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;

namespace SydaNex.Holders
{
    public class LogHolder : RecyclerView.ViewHolder
    {
        public TextView Date { get; set; }
        public TextView Name { get; set; }
        public TextView FirstData { get; set; }
        public TextView SecondData { get; set; }
        public TextView ThirdData { get; set; }

        public LogHolder(View itemView) : base(itemView)
        {
            Date = itemView.FindViewById<TextView>(Resource.Id.LogDateTextView);
            Name = itemView.FindViewById<TextView>(Resource.Id.LogKeyNameTextView);
            FirstData = itemView.FindViewById<TextView>(Resource.Id.LogFirstDataTextView);
            SecondData = itemView.FindViewById<TextView>(Resource.Id.LogSecondDataTextView);
            // ThirdData is bound to the row's type view. LogAdapter writes the entry's TypeObject
            // there.
            ThirdData = itemView.FindViewById<TextView>(Resource.Id.LogTypeTextView);
        }
    }
}
