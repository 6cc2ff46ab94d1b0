/*
 * Lists the recorded video segments of a single camera. Each row shows the segment's start and end
 * date and time, with a preview JPEG taken at the start time. Tapping the preview opens
 * ShowVideoActivity with the camera id, its name and the segment bounds. Camera id, name and
 * context are fixed at construction and shared by all rows, while each bind captures its own
 * record.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using SydaNex.Holders;
using Shared.Models.Video;
using Shared.WebService;
using SydaNex.Activity;

namespace SydaNex.Adapters
{
    public class VideoArchiveAdapter : RecyclerView.Adapter
    {
        readonly List<Record> _records;
        readonly int _currentCameraId;
        readonly Context _context;
        readonly string _cameraName;

        public VideoArchiveAdapter(Context context, List<Record> records, int currentCameraId, string cameraName)
        {
            _records = records;
            _currentCameraId = currentCameraId;
            _cameraName = cameraName;
            _context = context;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is VideoArchiveHolder videoHolder)) return;

            var record = _records[position];

            // ToShortDateString follows the device's current culture, so the date order differs by
            // locale.
            videoHolder.DateStartTextView.Text = record.From.ToShortDateString();
            videoHolder.DateEndTextView.Text = record.To.ToShortDateString();

            // TimeSpan formats need escaped colons. A time of day of 9 hours 5 minutes 7 seconds
            // prints as 09:05:07.
            videoHolder.TimeStartTextView.Text = record.From.TimeOfDay.ToString(@"hh\:mm\:ss");
            videoHolder.TimeEndTextView.Text = record.To.TimeOfDay.ToString(@"hh\:mm\:ss");

            var resourceUrl = new VideoUrlGenerate();

            var url = resourceUrl.GenerateJpegUrlWithDateStart(record.From, _currentCameraId, 640);

            ((GenericRequestBuilder)Glide.With(_context)
                .Load(url))
                .DiskCacheStrategy(DiskCacheStrategy.Result)
                .Into(videoHolder.VideoImageView);

            // No view-type override here, so holders are reused across positions. Detaching the
            // old handler keeps a tap from opening a segment this row no longer shows.
            videoHolder.VideoImageView.Click -= videoHolder.ClickHandler;
            videoHolder.ClickHandler = delegate
            {
                var intent = new Intent(_context, typeof(ShowVideoActivity));
                intent.PutExtra("id", _currentCameraId.ToString());
                intent.PutExtra("title", _cameraName);
                // The bounds are sent as DateTime.ToString() text in the current culture, so the
                // receiving side has to parse them with that culture.
                intent.PutExtra("start", record.From.ToString());
                intent.PutExtra("end", record.To.ToString());
                _context.StartActivity(intent);
            };
            videoHolder.VideoImageView.Click += videoHolder.ClickHandler;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.VideoArchiveItem, parent, false);

            var holder = new VideoArchiveHolder(view);
            return holder;
        }

        public override int ItemCount => _records.Count;
    }
}
