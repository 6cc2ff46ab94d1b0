/*
 * Login screen: it checks that both fields are filled and signs in through AuthorizeHelper.Login
 * while a progress dialog shows. On success it opens the main screen and closes itself. A null
 * user means the server refused the credentials and a "NotInternet" token means the server could
 * not be reached; each case is shown in an error alert.
 */
using System;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using DalleVia.Helpers;
using Shared.Helpers;

namespace SydaNex.Activity
{
    using Helpers.AlertDIalog;
    using Supers;

    [Android.App.Activity(Theme = "@style/MyCustomTheme", Label = "SydaNex", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class LoginActivity : BaseActivity
    {
        protected override int ResourceId => Resource.Layout.LoginLayout;

        protected override string TitleBat => "Вход";

        private EditText _emailInput;
        private EditText _passwordInput;
        private Button _loginButton;

        protected override void LoadSuncElements()
        {
            base.LoadSuncElements();
            _emailInput = FindViewById<EditText>(Resource.Id.EmailInput);
            _passwordInput = FindViewById<EditText>(Resource.Id.PasswordInput);
            _loginButton = FindViewById<Button>(Resource.Id.LoginButton);
            // The handler is attached here because BaseActivity.OnCreate calls LoadSuncElements
            // right after setting the layout, so the views already exist.
            _loginButton.Click += OnLoginClick;
        }

        private async void OnLoginClick(object sender, EventArgs e)
        {
            // Only empty text is caught here; no format check is made on the e-mail.
            if (string.IsNullOrEmpty(_emailInput.Text) || string.IsNullOrEmpty(_passwordInput.Text))
            {
                AlertDialogHelper.ShowAlertDialog(this, WSString.NoDataError, "Введите e-mail и пароль", new AlertDialogButtonModel("ОК"));
                return;
            }

            ShowLoaderInMainThread();
            var user = await AuthorizeHelper.Login(_emailInput.Text, _passwordInput.Text);
            // The loader is closed before the result is checked, so each outcome branch starts
            // with it gone.
            DissmissLoaderInMainThread();
            if (user == null)
            {
                ShowErrorAlertDialog("Неверный e-mail или пароль");
            }
            else if (user.Token == "NotInternet")
            {
                ShowErrorAlertDialog(WSString.ErrorDoNotInternet);
            }
            else
            {
                StartActivity(typeof(MainActivity));
                Finish();
            }
        }
    }
}
