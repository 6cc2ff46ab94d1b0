/*
 * A base for fragments that inflate a layout, set the action bar title and load data in two
 * phases. OnCreateView inflates the view, runs LoadSuncElements on the calling thread and then
 * calls LoadData. LoadData runs LoadAsyncElements on a Java thread and posts SetDatasAfterLoad
 * back to the UI thread. When the loader is requested, a progress dialog opens first and closes
 * half a second after the UI callback. CheckStr screens text replies and caches them.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using SydaNex.Activity.Supers;
using Java.Lang;
using Shared.Helpers;
using Exception = System.Exception;
using Thread = Java.Lang.Thread;

namespace SydaNex.Activity.Fragments.Super
{
	public abstract class BaseFragment : Android.App.Fragment
	{
		protected abstract string SupportTitle { get; }
		protected abstract int LayoutResId { get; }
		protected virtual bool IsShowLoader { get; } = false;
		protected Android.Widget.Toast Toast;
		protected Android.App.ProgressDialog ProgressDialog;
		protected Android.Views.View FragmentView { get; set; }

		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			this.FragmentView = inflater.Inflate(this.LayoutResId, container, false);
			((BaseActivity)this.Activity).SupportActionBar.Title = this.SupportTitle;
			this.LoadSuncElements();
			this.LoadData();
			return this.FragmentView;
		}

		public void ShowLoaderInMainThread()
		{
			this.Activity?.RunOnUiThread(() => { this.ProgressDialog = Android.App.ProgressDialog.Show(this.Activity, "Пожалуйста, подождите...", "Загрузка данных", true); });
		}

		public void DissmissLoaderInMainThread()
		{
			this.Activity?.RunOnUiThread(() =>
			{
				this.ProgressDialog?.Hide();
				this.ProgressDialog?.Dismiss();
				this.ProgressDialog = null;
			});
		}

		public void LoadData()
		{
			this.LoadData(this.IsShowLoader);
		}

		public void LoadData(bool isLoad)
		{
			this.LoadData(isLoad, this.SetDatasAfterLoad);
		}

		public void LoadData(bool isLoad, Action setDatasAfterLoad)
		{
			if (isLoad)
				this.ShowLoaderInMainThread();
			// LoadAsyncElements runs off the UI thread, so it must not touch views; subclasses
			// keep its results in fields and read them in SetDatasAfterLoad.
			Thread asyncTh = new Thread(() =>
			{
				this.LoadAsyncElements();
				this.Activity?.RunOnUiThread(() =>
				{
					setDatasAfterLoad?.Invoke();
					if (isLoad)
					{
						Thread loadThread = new Thread(() =>
						{
							// The 500 ms sleep runs on its own thread, so the loader stays up
							// briefly without blocking the UI thread.
							Thread.Sleep(500);
							this.DissmissLoaderInMainThread();
						});
						loadThread.Start();
					}

				});
			});
			asyncTh.Start();
		}

		protected virtual void SetDatasAfterLoad()
		{ }

		protected virtual void LoadAsyncElements()
		{ }

		protected virtual void LoadSuncElements()
		{ }

		protected bool CheckStr(string str, string filename = null)
		{
			// Both error replies post a long toast on the UI thread, cancel any earlier toast
			// first and return false.
			if (str == "NotInternet")
			{
				this.Activity.RunOnUiThread(() =>
				{
					this.Toast?.Cancel();
					this.Toast = Android.Widget.Toast.MakeText(this.Activity, "Ошибка! Возможно, нет доступа в интернет", ToastLength.Long);
					this.Toast.Show();
				});
				return false;
			}

			if (str == "Incorrect")
			{
				this.Activity.RunOnUiThread(() =>
				{
					this.Toast?.Cancel();
					this.Toast = Android.Widget.Toast.MakeText(this.Activity, "Ошибка, сообщите в поддержку", ToastLength.Long);
					this.Toast.Show();
				});
				return false;
			}
			// Only replies that pass both checks are cached, and a null filename skips caching.
			if (filename != null)
				CacheHelper.AddOrUpdate(filename, str);
			return true;
		}
	}
}
