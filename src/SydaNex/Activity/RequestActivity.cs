/*
 * Lets the user file a request: pick an apartment and a request type from dialogs, type a message,
 * and send it. The load step fills the apartment and type lists from JSON cached in the stored
 * UserDataModel, and falls back to the server where the cache is missing or unreadable. The
 * pickers are wired only when both lists exist. Sending checks the three inputs on the UI thread,
 * posts the request on a background thread, and reports the outcome back on the UI thread with a
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using SelreDex.Models;
using Newtonsoft.Json;
using Shared.Helpers;
using Shared.Models;
using Shared.Models.Server;
using Shared.WebService;

namespace SydaNex.Activity
{
    using Helpers.AlertDIalog;
    using Supers;

    [Android.App.Activity(Theme = "@style/MyCustomTheme", Label = "SydaNex", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class RequestActivity : BurgerActivity
    {
        protected override int ResourceId => Resource.Layout.RequestLayout;

        protected override string TitleBat => "Заявка";

        protected override bool IsShowLoader => true;

        InputWithCleverKeyboard _messageInput;
        LinearLayout _apartmentLinearLayout;
        LinearLayout _typeLinearLayout;
        TextView _apartmentTextView;
        TextView _typeTextView;
        Button _sendButton;

        /// <summary>
        /// These are the picker sources, filled in LoadAsyncElements. _type and _apartment hold the
        /// current picks and stay null until the user chooses.
        /// </summary>
        ListDatum _apartments;
        List<RequestTypes> _types;
        RequestTypes _type;
        Datum _apartment;

        protected override void LoadSuncElements()
        {
            base.LoadSuncElements();
            _messageInput = FindViewById<InputWithCleverKeyboard>(Resource.Id.MessageInput);
            _apartmentLinearLayout = FindViewById<LinearLayout>(Resource.Id.ApartmentLinearLayout);
            _typeLinearLayout = FindViewById<LinearLayout>(Resource.Id.TypeLinearLayout);
            _apartmentTextView = FindViewById<TextView>(Resource.Id.ApartmentTextView);
            _typeTextView = FindViewById<TextView>(Resource.Id.TypeTextView);
            _sendButton = FindViewById<Button>(Resource.Id.SendButton);

            // The handler reads _apartment and _type at click time, not when it is attached, so it
            // always sends the latest picks.
            _sendButton.Click += (sender, args) => { SendRequest(_apartment, _type, _messageInput.Text); };
        }


        protected override void LoadAsyncElements()
        {
            base.LoadAsyncElements();
            // The server call for apartments runs every time, even when the cache has them. Its
            // result is only used as a fallback.
            var result = RequestServices.GetApartments();
            UserDataModel model = CommonDb.GetDb().GetFirstItem<UserDataModel>();
            // A missing UserDataModel makes model.Apartments throw, and malformed JSON makes
            // DeserializeObject throw. Both cases land in the catch, which takes apartments and
            // types from the server instead.
            try
            {
                _apartments = JsonConvert.DeserializeObject<ListDatum>(model.Apartments);
                _types = JsonConvert.DeserializeObject<List<RequestTypes>>(model.ApartmentsTypes);

                // A cached value that deserializes to null is replaced from the server, one list
                // at a time.
                if (_apartments == null)
                {
                    _apartments = result.Data;
                }
                if (_types == null)
                {
                    _types = RequestServices.GetTypeRequest().RequestTypes;
                }

            }
            catch (Exception)
            {
                _apartments = result.Data;
                _types = RequestServices.GetTypeRequest().RequestTypes;
            }
        }

        protected override void SetDatasAfterLoad()
        {
            base.SetDatasAfterLoad();
            // If either list is still null, the apartment and type rows get no click handlers. No
            // pick can then be made, and SendRequest will reject any send.
            if (_types == null || _apartments == null)
            {
                return;
            }
            _apartmentLinearLayout.Click += OnApartmentClick;
            _typeLinearLayout.Click += OnTypeClick;
        }

        private void OnTypeClick(object sender, EventArgs e)
        {
            // Titles are listed in _types order, so args.Which indexes this array. The lookup by
            // title sends duplicate titles to the first match.
            string[] types = _types.Select(c => c.Title).ToArray();
            new AlertDialog
                .Builder(this)
                .SetTitle("Выберите тип заявки")
                .SetCancelable(true)
                .SetItems(types, (itemSender, args) => { string type = types[args.Which];
                    _typeTextView.Text = $"Тип заявки : {type}";
                    _type = _types.FirstOrDefault(c => c.Title == type);
                })
                .Create()
                .Show();
        }

        private void OnApartmentClick(object sender, EventArgs e)
        {
            // Items are labelled by Datum.ToString(), and the pick is matched back by that same
            // string, so two apartments with equal text both resolve to the first one.
            string[] apartments = _apartments.Data.Select(c => c.ToString()).ToArray();
            new AlertDialog
                .Builder(this)
                .SetTitle("Выберите квартиру")
                .SetCancelable(true)
                .SetItems(apartments, (itemSender, args) => { string apartment = apartments[args.Which];
                    _apartmentTextView.Text = $"Квартира : {apartment}";
                    _apartment = _apartments.Data.FirstOrDefault(c => c.ToString() == apartment);}
                )
                .Create()
                .Show();
        }
        
        private void SendRequest(Datum apartment, RequestTypes type, string text)
        {
            string errorMessage = string.Empty;
            // Checks run in the order apartment, type, message, and only the first failure is
            // reported. A whitespace-only message passes, because only null or empty text is
            // rejected.
            if (apartment == null)
                errorMessage = WSString.NoApartment;
            else if (type == null)
                errorMessage = WSString.NoTypeRequest;
            else if (string.IsNullOrEmpty(text))
                errorMessage = WSString.EmptyMessage;

            if (!string.IsNullOrEmpty(errorMessage))
            {
                AlertDialogHelper.ShowAlertDialog(
                    this,
                    WSString.NoDataError,
                    errorMessage,
                    new AlertDialogButtonModel("ОК"));
                return;
            }

            ShowLoaderInMainThread();
            // The network call runs off the UI thread. Its result is handled inside RunOnUiThread
            // because dialogs and the loader are touched there.
            new Thread(() =>
            {
                var result = RequestServices.SendRequest(apartment.RoomId, type.Id, text);
                RunOnUiThread(() =>
                {
                    // When Data is present, its Success flag picks the dialog message. When only
                    // Error is set, its description is shown. When neither is set, the no-internet
                    // message is shown. The loader is dismissed on every path.
                    if (result.Data != null)
                    {
                        AlertDialogHelper.ShowAlertDialog(
                            this,
                            WSString.RequestTitleSend,
                            result.Data.Success ? WSString.RequestTrueSend : WSString.RequestFalseSend,
                            new AlertDialogButtonModel("ОК"));
                    }
                    else if (result.Error != null)
                    {
                        ShowErrorAlertDialog(result.Error.ErrorDescription);
                        DissmissLoaderInMainThread();
                    }
                    else if (result.Data == null && result.Error == null)
                    {
                        ShowErrorAlertDialog(WSString.ErrorDoNotInternet);
                        DissmissLoaderInMainThread();
                    }
                    DissmissLoaderInMainThread();
                });
            }).Start();

        }
    }
    }
