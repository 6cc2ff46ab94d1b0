/*
 * Binds a list of SCADA log entries to RecyclerView rows. OnCreateViewHolder inflates the log row
 * layout and wraps it in a LogHolder. OnBindViewHolder then writes the entry's key, time, previous
 * and next values and type into that holder's text views.
 */
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using SydaNex.Holders;
using Shared.Models;

namespace SydaNex.Adapters
{
    public class LogAdapter : RecyclerView.Adapter
    {
        private readonly List<ScadaLogModel> _logs;

        public LogAdapter(List<ScadaLogModel> logs)
        {
            _logs = logs;
        }

        /// <summary>
        /// Returning the position makes every row its own view type, so a holder is only reused for
        /// the same position.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return position;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is LogHolder objectHolder))
            {
                return;
            }

            var log = _logs[position];
            objectHolder.Name.Text = log.Key;
            // Shows 24-hour time first, then day and month, with no year.
            objectHolder.Date.Text = log.Date.ToString("HH:mm dd.MM");
            objectHolder.FirstData.Text = log.PreviousValue;
            objectHolder.SecondData.Text = log.NextValue;
            objectHolder.ThirdData.Text = log.TypeObject;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.LogItemLayout, parent, false);

            var holder = new LogHolder(view);
            return holder;
        }

        /// <summary>
        /// A null list counts as zero rows, so the adapter shows nothing instead of failing.
        /// </summary>
        public override int ItemCount => _logs?.Count ?? 0;
    }
}
