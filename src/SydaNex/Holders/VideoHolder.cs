/*
 * Holds the root layout, snapshot image and name label of one camera card. It also stores the
 * click handler VideoAdapter attached to the root layout.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace SydaNex.Holders
{
    public class VideoHolder : RecyclerView.ViewHolder
    {
        public LinearLayout RootLayout { get; set; }
        public ImageView Image { get; set; }
        public TextView CameraName { get; set; }
        /// <summary>
        /// Keeps the exact delegate instance subscribed to RootLayout.Click, so the next bind can
        /// unsubscribe it.
        /// </summary>
        public EventHandler ClickHandler { get; set; }

        public VideoHolder(View itemView) : base(itemView)
        {
            RootLayout = itemView.FindViewById<LinearLayout>(Resource.Id.rootLayout);
            Image = itemView.FindViewById<ImageView>(Resource.Id.videoImageView);
            CameraName = itemView.FindViewById<TextView>(Resource.Id.cameraNameTextView);
        }
    }
}
