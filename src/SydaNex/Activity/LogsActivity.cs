/*
 * Shows stored log entries in a vertical list, newest first. Setup finds the RecyclerView and
 * gives it a linear layout. The load step reads every ScadaLogModel from the local database and
 * sorts it, and SetDatasAfterLoad wraps the sorted list in a LogAdapter. The base LoadData is
 * called on every resume, not only at creation.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using SelreDex.Models;
using SydaNex.Activity.Supers;
using SydaNex.Adapters;
using Shared.Models;
using Shared.Models.Server;
using Shared.Models.Video;

namespace SydaNex.Activity
{
    [Android.App.Activity(Theme = "@style/MyCustomTheme", Label = "SydaNex", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class LogsActivity : BurgerActivity
    {
        protected override int ResourceId => Resource.Layout.LogsLayout;

        protected override string TitleBat => "Логи";

        private RecyclerView _list;
        private List<ScadaLogModel> _logs;
        private LogAdapter _adapter;

        protected override void LoadSuncElements()
        {
            base.LoadSuncElements();
            _list = FindViewById<RecyclerView>(Resource.Id.RecyclerViewLogs);
            LinearLayoutManager layoutManager = new LinearLayoutManager(this);
            _list.SetLayoutManager(layoutManager);
        }

        protected override void LoadAsyncElements()
        {
            base.LoadAsyncElements();
            ILocalDb db = CommonDb.GetDb();
            // Sorting by Date in descending order puts the latest entry at position 0. If GetItems
            // returns null, the ?. leaves _logs null instead of throwing.
            _logs = db.GetItems<ScadaLogModel>()?.OrderByDescending(x => x.Date).ToList();
        }

        protected override void OnResume()
        {
            base.OnResume();
            LoadData();
        }

        protected override void SetDatasAfterLoad()
        {
            base.SetDatasAfterLoad();
            // Reads _logs, so it depends on LoadAsyncElements having filled it first.
            _adapter = new LogAdapter(_logs);
            _list.SetAdapter(_adapter);
        }
    }
}
