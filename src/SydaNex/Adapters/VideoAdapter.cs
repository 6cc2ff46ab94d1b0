/*
 * Fills a RecyclerView with one card per camera. Each card shows a JPEG snapshot that Glide loads
 * from a URL built by VideoUrlGenerate. Tapping the card opens VideoCardActivity with the camera's
 * id and a title built from that id. Each bind swaps the holder's stored click handler, so a
 * reused holder launches only the camera it currently shows.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using SydaNex.Activity;
using SydaNex.Holders;
using Shared.Models.Video;
using Shared.WebService;

namespace SydaNex.Adapters
{
    public class VideoAdapter : RecyclerView.Adapter

    {
        /// <summary>
        /// The list is read on every bind and by ItemCount, so changes to it need a notify call
        /// before the rows update.
        /// </summary>
        public List<CameraModel> Camera;

        private readonly Context _context;

        public VideoAdapter( List<CameraModel> camera, Context context)
        {
            Camera = camera;
            _context = context;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is VideoHolder videoHolder)) return;

            var currentCamera = Camera[position];

            // The handler from the previous bind is detached first. Without this a reused holder
            // would pile up handlers and open several activities per tap.
            videoHolder.RootLayout.Click -= videoHolder.ClickHandler;
            videoHolder.ClickHandler = delegate
            {
                var intent = new Intent(_context, typeof(VideoCardActivity));

                intent.PutExtra("title", $"Камера {currentCamera.Id}");
                // The id is passed as a string extra, so the receiving activity must read it as a
                // string.
                intent.PutExtra("id", currentCamera.Id.ToString());

                _context.StartActivity(intent);

            };
            videoHolder.RootLayout.Click += videoHolder.ClickHandler;

            var resourceUrl = new VideoUrlGenerate();
            var url = resourceUrl.GenerateJpegUrl(currentCamera.Id, 640);

            ((GenericRequestBuilder)Glide.With(_context)
                .Load(url))
                .DiskCacheStrategy(DiskCacheStrategy.Result)
                .Into(videoHolder.Image);

            videoHolder.CameraName.Text = $"Камера {currentCamera.Id}";
        }

        /// <summary>
        /// Using the position as the view type keeps each camera's holder tied to its own position.
        /// </summary>
        public override int GetItemViewType(int position) => position;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.VideoListItem, parent, false);

            var holder = new VideoHolder(view);
            return holder;
        }

        public override int ItemCount => Camera.Count;

    }
}
