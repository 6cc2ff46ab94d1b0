/*
 * Base class of the app's screens. OnCreate sets the layout and the toolbar (title, and the home
 * icon when a subclass gives one), then runs the same load sequence as BaseFragment: the views in
 * LoadSuncElements, the data in LoadAsyncElements on a background thread, and SetDatasAfterLoad
 * back on the UI thread.
 */
using System;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Shared.Helpers;
using SydaNex.Helpers.AlertDIalog;
using Thread = Java.Lang.Thread;

namespace SydaNex.Activity.Supers
{
    public abstract class BaseActivity : PermissionActivity
    {
        protected abstract int ResourceId { get; }
        protected abstract string TitleBat { get; }
        protected virtual int? ResourceBar { get; } = null;
        /// <summary>
        /// When true, the LoadData call made from OnCreate shows a progress dialog until the load
        /// finishes.
        /// </summary>
        protected virtual bool IsShowLoader { get; } = false;
        protected Android.App.ProgressDialog ProgressDialog;
        protected DrawerLayout MDrawerLayout { get; set; }
        protected NavigationView MLeftDrawer { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(ResourceId);
            SupportActionBar.Title = TitleBat;
            if (ResourceBar != null)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeAsUpIndicator(ResourceBar.Value);
            }
            // Views are bound before LoadData starts its thread, so SetDatasAfterLoad finds the
            // fields set.
            LoadSuncElements();
            LoadData();
        }

        public void ShowLoaderInMainThread()
        {
            // Posted to the UI thread so background code may call it; the dialog is kept in
            // ProgressDialog for DissmissLoaderInMainThread to close.
            RunOnUiThread(() => { ProgressDialog = Android.App.ProgressDialog.Show(this, "Пожалуйста, подождите...", "Загрузка данных", true); });
        }

        public void DissmissLoaderInMainThread()
        {
            RunOnUiThread(() =>
            {
                // The null checks make a dismiss with no loader showing do nothing.
                ProgressDialog?.Hide();
                ProgressDialog?.Dismiss();
                ProgressDialog = null;
            });
        }

        public void LoadData()
        {
            LoadData(IsShowLoader);
        }

        public void LoadData(bool isLoad)
        {
            LoadData(isLoad, SetDatasAfterLoad);
        }

        /// <summary>
        /// LoadAsyncElements runs on a new thread and so must not touch views; the callback and the
        /// loader's dismissal then run together on the UI thread. Each call starts its own thread,
        /// so overlapping loads may complete in either order.
        /// </summary>
        public void LoadData(bool isLoad, Action setDatasAfterLoad)
        {
            if (isLoad)
                ShowLoaderInMainThread();
            new Thread(() =>
            {
                LoadAsyncElements();
                RunOnUiThread(() =>
                {
                    // A null callback is allowed; the loader is still dismissed.
                    setDatasAfterLoad?.Invoke();
                    if (isLoad)
                        DissmissLoaderInMainThread();
                });
            }).Start();
        }

        protected virtual void SetDatasAfterLoad()
        { }

        protected virtual void LoadAsyncElements()
        { }

        protected virtual void LoadSuncElements()
        { }

        protected void ShowErrorAlertDialog(string message)
        {
            // Uses the shared error heading as the title, with a single OK button.
            AlertDialogHelper.ShowAlertDialog(this, WSString.Error, message, new AlertDialogButtonModel("ОК"));
        }
    }
}
