/*
 * Holds the views of one archive row: start and end date, start and end time, and the preview
 * image. It also stores the click handler currently attached to the image. VideoArchiveAdapter
 * reads ClickHandler to detach the old handler before it attaches a new one for the record being
 * bound.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace SydaNex.Holders
{
    public class VideoArchiveHolder : RecyclerView.ViewHolder
    {
        public TextView DateStartTextView { get; set; }
        public TextView DateEndTextView { get; set; }
        public TextView TimeStartTextView { get; set; }
        public TextView TimeEndTextView { get; set; }
        public ImageView VideoImageView { get; set; }
        /// <summary>
        /// Starts unset. The adapter assigns the delegate it subscribed to VideoImageView.Click, so
        /// the same instance can later be removed.
        /// </summary>
        public EventHandler ClickHandler { get; set; }

        public VideoArchiveHolder(View itemView) : base(itemView)
        {
            DateStartTextView = itemView.FindViewById<TextView>(Resource.Id.dateStartTextView);
            DateEndTextView = itemView.FindViewById<TextView>(Resource.Id.dateEndTextView);
            TimeStartTextView = itemView.FindViewById<TextView>(Resource.Id.timeStartTextView);
            TimeEndTextView = itemView.FindViewById<TextView>(Resource.Id.timeEndTextView);
            VideoImageView = itemView.FindViewById<ImageView>(Resource.Id.videoImageView);
        }
    }
}
