/*
 * Shows the locally saved SCADA change log, newest first, in a vertical list. The views are set up
 * in LoadSuncElements, the database read is in LoadAsyncElements, and the adapter is built in
 * SetDatasAfterLoad. LoadData is called on every resume, so entries saved while the apartment
 * screen was open show up on return.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Widget;
using SydaNex.Adapters;
using Shared.Models;

namespace SydaNex.Activity.Fragments
{
    public class LogFragment : Super.BaseFragment
    {
        private RecyclerView _list;
        private List<ScadaLogModel> _logs;
        private LogAdapter _adapter;
                
        protected override string SupportTitle { get; } = "Логи";
        protected override int LayoutResId { get; } = Resource.Layout.fragment_log;

        protected override void LoadSuncElements()
        {
            base.LoadSuncElements();
            _list = FragmentView.FindViewById<RecyclerView>(Resource.Id.list);
            var layoutManager = new LinearLayoutManager(Activity);
            _list.SetLayoutManager(layoutManager);
        }

        protected override void LoadAsyncElements()
        {
            base.LoadAsyncElements();
            var db = SelreDex.Models.CommonDb.GetDb();
            // Sorted by Date descending. If GetItems returns null, _logs stays null and the
            // adapter receives null.
            _logs = db.GetItems<ScadaLogModel>()?.OrderByDescending(x => x.Date).ToList();
        }

        public override void OnResume()
        {
            base.OnResume();
            LoadData();
        }

        protected override void SetDatasAfterLoad()
        {
            base.SetDatasAfterLoad();
            // A new adapter replaces the old one on each load rather than updating it.
            _adapter = new LogAdapter(_logs);
            _list.SetAdapter(_adapter);
        }
    }
}
