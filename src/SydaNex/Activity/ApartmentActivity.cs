/*
 * Shows one apartment's meter readings and device switches, and sends a command to the server when
 * the user flips a switch or the all-off button. The synchronous load step finds the views, wraps
 * each one in a switch or text helper, binds commands to the switches and starts a background
 * polling thread. The asynchronous step fetches the apartment list only when none was read from
 * the local user record. The polling thread reads the SCADA values and the selected apartment's
 * data, then on the UI thread fills the counters, applies each switch state, shows server events
 * and stores the differences from the previous snapshot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using SydaNex.Activity.Supers;
using SelreDex.Models;
using Newtonsoft.Json;
using Shared.Models;
using Shared.Models.Server;
using Shared.WebService;
using Color = Android.Graphics.Color;

// ReSharper disable UseNullPropagation
// ReSharper disable RedundantDelegateCreation
// ReSharper disable RedundantLambdaSignatureParentheses
// ReSharper disable UsePatternMatching

namespace SydaNex.Activity
{
    [Android.App.Activity(
        Theme = "@style/MyCustomTheme",
        Label = "SydaNex",
        Icon = "@drawable/icon",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan)]
    public class ApartmentActivity : BurgerActivity, AdapterView.IOnItemSelectedListener
    {
        /// <summary>
        /// Snapshot from the previous poll, compared against the next one in SetDiffrents; it stays
        /// null until the first update.
        /// </summary>
        private ScadaValues _lastValues;

        private System.Threading.Thread _thread;

        /// <summary>
        /// Written by the UI thread through _delayThread and read and reset by the polling thread;
        /// a nonzero value makes UpdateAll wait that many milliseconds and fetch again before
        /// applying values.
        /// </summary>
        private int _sleepTime;
        /// <summary>
        /// Sets the wait to 7000 ms; every click handler calls it before sending a command.
        /// </summary>
        private Action _delayThread;

        private TextView _temp,_textAllOff;

        private Button _textAllOffButton;

        private Button _chechWater;
        private View _slideViewValveHvs;
        private View _slideViewValveGvs;

        private Button _checkWarm;
        private View _warmValve;
        
        private View _light;
        private View _outlet;
        
        private Button _checkMove;
        private View _alarm;

        private TextView _electricCounter;
        private TextView _hvsCounter;
        private TextView _gvsCounter;
        private TextView _warmCounter;

        private LinearLayout _apartmentLinearLayout;
        private TextView _apartmentTextView;

        private BigRedButton _bigRedButton;

        private CheckNonClick _checkWaterFunc;
        private ChechClickValve _valveHvsFunc;
        private ChechClickValve _valveGvsFunc;
        private CheckNonClick _chechWarmFunc;
        private ChechClickValve _warmValveFunc;
        private ChechClickValve _lightFunc;
        private ChechClickValve _outletFunc;
        private CheckNonClick _checkMoveFunc;
        private ChechClickValve _alarmFunc;
        private OnlyText _electricCounterFunc;
        private OnlyText _hvsCounterFunc;
        private OnlyText _gvsCounterFunc;
        private OnlyText _warmCounterFunc;

        private ActionSwitch _offLightCash;
        private ActionSwitch _offGVCCash;
        private ListDatum _apartments;
        private Datum _apartment;

        protected override int ResourceId => Resource.Layout.Apartment;

        protected override string TitleBat => "Счетчики";

        #region Конструкторы классов
   
        private interface ISwitchable
        {
            void SetOn();
            void SetOff();
        }

        /// <summary>
        /// Adapts a pair of delegates to ISwitchable, so a server flag can trigger arbitrary code;
        /// either delegate may be null and is then skipped.
        /// </summary>
        private class ActionSwitch : ISwitchable
        {
            private readonly Action _setOn;
            private readonly Action _setOff;

            public ActionSwitch(Action setOn, Action setOff)
            {
                _setOn = setOn;
                _setOff = setOff;
            }

            public void SetOn()
            {
                _setOn?.Invoke();
            }

            public void SetOff()
            {
                _setOff?.Invoke();
            }
        }

        /// <summary>
        /// Pairs one raw server flag with the control it drives; instances are rebuilt on each poll
        /// by GetSwitchableProperties.
        /// </summary>
        private class SwitchableProperty
        {
            public string Value { get; set; }
            public ISwitchable Object { get; set; }

            public SwitchableProperty(string value, ISwitchable objects)
            {
                Value = value;
                Object = objects;
            }

            /// <summary>
            /// Only the exact string "1" switches on; "0", null, empty or any other text switches
            /// off.
            /// </summary>
            public void Execute()
            {
                if (Value == "1")
                {
                    Object.SetOn();
                    return;
                }

                Object.SetOff();
            }
        }

        /// <summary>
        /// Wraps a two-button slide layout: the slide view is moved left for on and right for off,
        /// and the button texts swap colours to match.
        /// </summary>
        private class SwitchHolder
        {
            private bool _isOn;
            private readonly Action _action;
            public View Layout { get; }
            public Button LeftButton { get; }
            public Button RightButton { get; }
            public View SlideView { get; }
            public FrameLayout FrameLayout { get; set; }
            public bool IsDisable { get; set; }
            public string Message { get; set; }

            /// <summary>
            /// The view is updated before the flag is stored, so the visuals and the stored state
            /// agree once the setter returns.
            /// </summary>
            public bool IsOn
            {
                get { return _isOn; }
                set
                {
                    if (value)
                    {
                        SetOn();
                    }
                    else
                    {
                        SetOff();
                    }

                    _isOn = value;
                }
            }

            /// <summary>
            /// Starts in the off position; the whole layout, not the buttons alone, receives the
            /// click.
            /// </summary>
            public SwitchHolder(View layout, Action action)
            {
                _action = action;
                Layout = layout;
                FrameLayout = layout.FindViewById<FrameLayout>(Resource.Id.FrameLayout);
                LeftButton = layout.FindViewById<Button>(Resource.Id.LeftButtonView);
                RightButton = layout.FindViewById<Button>(Resource.Id.RightButtonView);
                SlideView = layout.FindViewById<View>(Resource.Id.SlideView);
                SetOff();

                Layout.Clickable = true;
                Layout.Click += ClickElem;
            }

            /// <summary>
            /// The flag is flipped before the action runs, so the action reads the new state: a
            /// switch that was off is on when the action checks Holder.IsOn.
            /// </summary>
            private void ClickElem(object e, EventArgs args)
            {
                if (IsDisable)
                {
                    return;
                }

                IsOn = !IsOn;
                _action?.Invoke();
            }

            /// <summary>
            /// The layout parameters are assigned back so the gravity change takes effect; changing
            /// the object alone would not move the view.
            /// </summary>
            public void SetOn()
            {
                var frameParams = (FrameLayout.LayoutParams)SlideView.LayoutParameters;
                frameParams.Gravity = GravityFlags.Left;
                SlideView.LayoutParameters = frameParams;
                RightButton.SetTextColor(Color.White);
                LeftButton.SetTextColor(Color.Black);
            }

            public void SetOff()
            {
                var frameParams = (FrameLayout.LayoutParams)SlideView.LayoutParameters;
                frameParams.Gravity = GravityFlags.Right;
                SlideView.LayoutParameters = frameParams;
                RightButton.SetTextColor(Color.Black);
                LeftButton.SetTextColor(Color.White);
            }
        }

        private class ChechClickNotValve : CheckClick
        {
            public ChechClickNotValve(View viewHolder, string textError, Action delayThread) 
                : base(viewHolder, textError, delayThread)
            {
            }

            protected override string OffName => "Выкл";
            protected override string OnName => "Вкл";
        }

        /// <summary>
        /// Open and close labels for valves; this class is also used for the light, outlet and
        /// alarm switches.
        /// </summary>
        private class ChechClickValve : CheckClick
        {
            public ChechClickValve(View viewHolder, string textError, Action delayThread) 
                : base(viewHolder, textError, delayThread)
            {
            }

            protected override string OffName => "Закр";
            protected override string OnName => "Отк";
        }

        /// <summary>
        /// Links a SwitchHolder to two server commands: a user click sends WhenIs when the switch
        /// ends up on and WhenNotIs when it ends up off. SetOn and SetOff only change Holder.IsOn
        /// and never run the click action, so applying polled values sends no command back.
        /// </summary>
        private abstract class CheckClick : ISwitchable
        {
            public SwitchHolder Holder { get; set; }
            public SetValueEnum? WhenIs { get; set; }
            public SetValueEnum? WhenNotIs { get; set; }
            protected abstract string OffName { get; }
            protected abstract string OnName { get; }

            protected CheckClick(View viewHolder, string textError, Action delayThread)
            {
                // The delay is requested before the command is sent, so the polling thread, if it
                // reads values while the command is in flight, waits and reads again instead of
                // snapping the switch back. Example: a closed cold-water valve is tapped, IsOn
                // becomes true and OpenValveHVS is sent.
                Holder = new SwitchHolder(viewHolder, () =>
                {
                    delayThread?.Invoke();
                    if (Holder.IsOn)
                    {
                        if (WhenIs != null)
                        {
                            ScadaService.SetValue(WhenIs.Value);
                        }
                    }
                    else
                    {
                        if (WhenNotIs != null)
                        {
                            ScadaService.SetValue(WhenNotIs.Value);
                        }
                    }
                });
                Holder.Message = textError;

                // The right button carries the off label and the left the on label, matching SetOn
                // moving the slide left.
                Holder.RightButton.Text = OffName;
                Holder.LeftButton.Text = OnName;
            }

            /// <summary>
            /// Commands are left null until this is called; before that a click only toggles the
            /// view.
            /// </summary>
            public void InitAction(SetValueEnum whenIs, SetValueEnum whenNotIs)
            {
                WhenIs = whenIs;
                WhenNotIs = whenNotIs;
            }

            public void SetOn()
            {
                Holder.IsOn = true;
            }

            public void SetOff()
            {
                Holder.IsOn = false;
            }

            public void BadSetOn()
            {
            }

            public void BadSetOff()
            {
            }
        }

        /// <summary>
        /// Read-only sensor display: on shows a red "triggered" label, off shows a white "all fine"
        /// label. It takes no clicks.
        /// </summary>
        private sealed class CheckNonClick : ISwitchable
        {
            public TextView RightLabel { get; set; }

            public CheckNonClick(TextView label)
            {
                RightLabel = label;
                SetOff();
            }

            public void SetOn()
            {
                RightLabel.Text = "Сработал";
                RightLabel.SetBackgroundResource(Resource.Drawable.round_button_red);
            }

            public void SetOff()
            {
                RightLabel.Text = "В порядке";
                RightLabel.SetBackgroundResource(Resource.Drawable.round_button_white);
            }
        }

        /// <summary>
        /// The all-on/all-off button; SetOn and SetOff set _isOn themselves, so states applied
        /// through ISwitchable keep IsOn in step with the picture.
        /// </summary>
        private sealed class BigRedButton : ISwitchable
        {
            private readonly TextView _textAllOff;
            private readonly Button _button;
            private bool _isOn;

            public bool IsOn
            {
                get { return _isOn; }
                set
                {
                    if (value)
                    {
                        SetOn();
                    }
                    else
                    {
                        SetOff();
                    }

                    _isOn = value;
                }
            }

            public BigRedButton(Button button, TextView textAllOff)
            {
                _textAllOff = textAllOff;
                _button = button;
                SetOff();
            }

            public void SetOn()
            {
                _textAllOff.Text = "Полное\nвключение";
                _button.Text = "Выкл";
                _button.SetBackgroundResource(Resource.Drawable.round_button_red);
                _isOn = true;
            }

            public void SetOff()
            {
                _textAllOff.Text = "Полное\nвыключение";
                _button.Text = "Вкл";
                _button.SetBackgroundResource(Resource.Drawable.round_button_red_on);
                _isOn = false;
            }
        }

        /// <summary>
        /// Thin setter for a counter label, kept to match the other per-block helpers.
        /// </summary>
        private sealed class OnlyText
        {
            private readonly TextView _textView;

            public OnlyText(TextView textView)
            {
                _textView = textView;
            }

            public void SetData(string data)
            {
                _textView.Text = data;
            }
        }
        #endregion
        
        /// <summary>
        /// Runs before the asynchronous load; every view and helper must exist before the polling
        /// thread starts at the end, because Update touches them all.
        /// </summary>
        protected override void LoadSuncElements()
        {
            base.LoadSuncElements();
            _delayThread = () => { _sleepTime = 7000; };
            // Any failure reading the stored apartments, including a missing user record or bad
            // JSON, is caught and leaves _apartments null, which makes LoadAsyncElements fetch the
            // list from the server.
            var user = CommonDb.GetDb().GetFirstItem<UserDataModel>();
            try
            {
                _apartments = JsonConvert.DeserializeObject<ListDatum>(user.Apartments);
                _apartment = _apartments?.Data?.FirstOrDefault();
            }
            catch (Exception)
            {
            }

            #region Инициализация формы

            _temp = FindViewById<TextView>(Resource.Id.Temp);
            _textAllOff = FindViewById<TextView>(Resource.Id.textAllOff);
            _textAllOffButton = FindViewById<Button>(Resource.Id.textAllOffButton);

            _chechWater = FindViewById<Button>(Resource.Id.chechWater);
            _slideViewValveHvs = FindViewById<View>(Resource.Id.slideViewValveHvs);
            _slideViewValveGvs = FindViewById<View>(Resource.Id.slideViewValveGvs);

            _checkWarm = FindViewById<Button>(Resource.Id.checkWarm);
            _warmValve = FindViewById<View>(Resource.Id.warmValve);

            _light = FindViewById<View>(Resource.Id.light);
            _outlet = FindViewById<View>(Resource.Id.outlet);

            _checkMove = FindViewById<Button>(Resource.Id.checkMove);
            _alarm = FindViewById<View>(Resource.Id.alarm);

            _electricCounter = FindViewById<TextView>(Resource.Id.electricCounter);
            _hvsCounter = FindViewById<TextView>(Resource.Id.hvsCounter);
            _gvsCounter = FindViewById<TextView>(Resource.Id.gvsCounter);
            _warmCounter = FindViewById<TextView>(Resource.Id.warmCounter);

            _apartmentLinearLayout = FindViewById<LinearLayout>(Resource.Id.apartmentLinearLayout);
            _apartmentTextView = FindViewById<TextView>(Resource.Id.apartmentTextView);
            #endregion

            #region Создание переменных для блоков
            _bigRedButton = new BigRedButton(_textAllOffButton, _textAllOff);

            _checkWaterFunc = new CheckNonClick(_chechWater);
            _valveHvsFunc = new ChechClickValve(_slideViewValveHvs, "", _delayThread);
            _valveGvsFunc = new ChechClickValve(_slideViewValveGvs, "Отключено за неуплату", _delayThread);

            _chechWarmFunc = new CheckNonClick(_checkWarm);
            _warmValveFunc = new ChechClickValve(_warmValve, "Отключено за неуплату", _delayThread);

            _lightFunc = new ChechClickValve(_light, "Отключено за неуплату", _delayThread);
            _outletFunc = new ChechClickValve(_outlet, "Отключено за неуплату", _delayThread);

            _checkMoveFunc = new CheckNonClick(_checkMove);
            _alarmFunc = new ChechClickValve(_alarm, "", _delayThread);

            _electricCounterFunc = new OnlyText(_electricCounter);
            _hvsCounterFunc = new OnlyText(_hvsCounter);
            _gvsCounterFunc = new OnlyText(_gvsCounter);
            _warmCounterFunc = new OnlyText(_warmCounter);
            #endregion

            // Binds each clickable switch to its open/on and close/off commands; without these
            // calls clicks would change only the view.
            _valveHvsFunc.InitAction(SetValueEnum.OpenValveHVS, SetValueEnum.CloseValveHVS);
            _valveGvsFunc.InitAction(SetValueEnum.OpenValveGVS, SetValueEnum.CloseValveGVS);
            _warmValveFunc.InitAction(SetValueEnum.OpenValveWarm, SetValueEnum.CloseValveWarm);
            _lightFunc.InitAction(SetValueEnum.TurnOnLight, SetValueEnum.TurnOffLight);
            _outletFunc.InitAction(SetValueEnum.TurnOnOutlet, SetValueEnum.TurnOffOutlet);
            _alarmFunc.InitAction(SetValueEnum.TurnOnAlarm, SetValueEnum.TurnOffAlarm);

            _offLightCash = new ActionSwitch(() =>
            {
                _lightFunc.BadSetOn();
                _outletFunc.BadSetOn();
            }, () =>
            {
                _lightFunc.BadSetOff();
                _outletFunc.BadSetOff();
            });

            _offGVCCash = new ActionSwitch(() => { _valveGvsFunc.BadSetOn(); }, () => { _valveGvsFunc.BadSetOff(); });

            // The flag is flipped first and the command chosen from the new value: a button that
            // was off becomes on and sends TurnOffAll, and a second tap sends TurnOnAll.
            _textAllOffButton.Click += (sender, args) =>
            {
                _delayThread?.Invoke();
                _bigRedButton.IsOn = !_bigRedButton.IsOn;
                ScadaService.SetValue(_bigRedButton.IsOn ? SetValueEnum.TurnOffAll : SetValueEnum.TurnOnAll);
            };

            // The polling loop idles until _apartment is set, which happens in SetDatasAfterLoad
            // or when the user picks an apartment.
            _thread = new System.Threading.Thread(UpdateAll);
            _thread.Start();
        }

        /// <summary>
        /// Skips the network call when the stored list was parsed; the error part of the result is
        /// discarded, so a failed request leaves _apartments as returned.
        /// </summary>
        protected override void LoadAsyncElements()
        {
            base.LoadAsyncElements();
            if (_apartments != null)
            {
                return;
            }

            var (items, error) = RequestServices.GetApartments();
            _apartments = items;
        }

        /// <summary>
        /// Chooses the first apartment by default; with an empty or null list nothing is selected
        /// and the label keeps its layout text.
        /// </summary>
        protected override void SetDatasAfterLoad()
        {
            base.SetDatasAfterLoad();
            _apartmentLinearLayout.Click += ApartmentLinearLayoutOnClick;
            _apartment = _apartments?.Data?.FirstOrDefault();
            if (_apartment != null)
            {
                _apartmentTextView.Text = $"Квартира : {_apartment}";
            }
        }

        /// <summary>
        /// Dialog entries are the apartments' ToString texts; the choice is mapped back by
        /// comparing texts, so two apartments with equal text resolve to the first. The data is
        /// fetched inside the dialog callback and shown at once rather than waiting for the next
        /// poll.
        /// </summary>
        private void ApartmentLinearLayoutOnClick(object o, EventArgs eventArgs)
        {
            if (_apartments?.Data == null)
            {
                return;
            }

            var apartments = _apartments.Data.Select(c => $"{c}").ToArray();
            new AlertDialog.Builder(this).SetTitle("Выберите квартиру").SetCancelable(true).SetItems(
                apartments,
                (itemSender, args) =>
                {
                    var apartment = apartments[args.Which];
                    _apartmentTextView.Text = $"Квартира : {apartment}";
                    _apartment = _apartments.Data.FirstOrDefault(c => $"{c}" == apartment);
                    // If no apartment matched, RoomId is passed as null; FillFromValues returns
                    // early when the result is null.
                    var (item, _) = RequestServices.GetApartmentData(_apartment?.RoomId);
                    FillFromValues(item);
                }).SetOnItemSelectedListener(this).Create().Show();
        }

        /// <summary>
        /// Runs on its own thread until the activity is destroyed; it has no fixed poll interval
        /// and starts a new fetch as soon as the previous update is queued.
        /// </summary>
        private void UpdateAll()
        {
            while (!IsDestroyed)
            {
                if (_apartment != null)
                {
                    var allValues = ScadaService.GetAllValues();
                    var (item, _) = RequestServices.GetApartmentData(_apartment.RoomId);
                    Console.WriteLine(JsonConvert.SerializeObject(allValues));
                    Console.WriteLine(JsonConvert.SerializeObject(item));
                    // The delay is copied and reset before sleeping, so a tap during the sleep
                    // sets it again and causes another wait. Example: a tap at 0 ms sets 7000; the
                    // loop sleeps 7000 ms and refetches; a second tap at 3000 ms forces another
                    // 7000 ms wait and a further refetch.
                    while (_sleepTime != 0)
                    {
                        var time = _sleepTime;
                        _sleepTime = 0;
                        System.Threading.Thread.Sleep(time);
                        allValues = ScadaService.GetAllValues();
                        (item, _) = RequestServices.GetApartmentData(_apartment.RoomId);
                    }

                    Update(allValues, item);
                }
            }
        }

        /// <summary>
        /// Without SCADA values nothing is applied, even when apartment data arrived; apartment
        /// data may be null and is then skipped inside FillFromValues.
        /// </summary>
        private void Update(ScadaValues scadaValues, ApartmentData apartmentData)
        {
            if (scadaValues == null)
            {
                return;
            }

            // View changes must happen on the UI thread, so the whole update is queued there; the
            // polling thread does not wait for it to finish.
            RunOnUiThread(() =>
            {
                FillFromValues(apartmentData);

                // Switch states come from the SCADA values while the counters and temperature come
                // from the apartment data.
                var swithItems = GetSwitchableProperties(scadaValues);
                swithItems.ForEach(w =>
                {
                    w.Execute();
                });

                ShoweEvent();
                SetDiffrents(scadaValues);
            });
        }

        /// <summary>
        /// Builds one text per room as house, " №", number, a line break, the room's events joined
        /// by ";" and line breaks, then a final line break. Example: house A, number 5, events x
        /// and y gives "A №5 \nx;\ny\n". An empty event list gives an empty message and no toast.
        /// It runs on every poll.
        /// </summary>
        private void ShoweEvent()
        {
            try
            {
                var events = DataClient.GetEvents().Data ?? new List<DatumEvents>();
                var message = string.Concat(
                    events.Select(item => item.Room.House + " №" + item.Room.Number + " \n" + string.Join(";\n", item.Events.ToList()) + "\n"));
                if (!string.IsNullOrEmpty(message))
                {
                    Toast.MakeText(this, message, ToastLength.Long).Show();
                }
            }
            catch (Exception e)
            {
                // The error is written to the console and rethrown, so it ends the queued UI
                // action.
                Console.WriteLine("тута" + e);
                throw;
            }
        }

        /// <summary>
        /// Shows SCADA readings with fixed units as sent, without rounding, and then applies the
        /// same switch states as Update.
        /// </summary>
        private void FillFromValues(ScadaValues values)
        {
            if (values == null)
            {
                return;
            }
            _temp.Text = values.Temp;
            _warmCounterFunc.SetData(values.MeterHeating + " Гкал");
            _gvsCounterFunc.SetData(values.MeterWaterHot + " м3");
            _hvsCounterFunc.SetData(values.MeterWaterС + " м3");
            _electricCounterFunc.SetData(values.MeterKWt + " кВтч");
            
            var swithItems = GetSwitchableProperties(values);
            swithItems.ForEach(w =>
            {
                w.Execute();
            });
        }

        /// <summary>
        /// Temperature is rounded to two places and formatted with the invariant culture, so the
        /// decimal separator is a dot; a missing value shows "0".
        /// </summary>
        private void FillFromValues(ApartmentData values)
        {
            if (values == null)
            {
                return;
            }
            _temp.Text = Math.Round(values?.Data?.Temperature ?? 0, 2).ToString(CultureInfo.InvariantCulture);
            // Counters are matched by exact identifier; a missing counter shows its value as 0
            // with an empty unit.
            var heating = values?.Data?.Counters?.FirstOrDefault(t => t.Identifier == "heating");
            var gvs = values?.Data?.Counters?.FirstOrDefault(t => t.Identifier == "gvs");
            var hvs = values?.Data?.Counters?.FirstOrDefault(t => t.Identifier == "hvs");
            var electricity = values?.Data?.Counters?.FirstOrDefault(t => t.Identifier == "electricity");
            // Math.Round here uses banker's rounding at the midpoint. Example: a value of 12.3456
            // with measure "m3" shows "12.35 m3".
            _warmCounterFunc.SetData($"{Math.Round(heating?.Value ?? 0, 2)} {heating?.Measure}");
            _gvsCounterFunc.SetData($"{Math.Round(gvs?.Value ?? 0, 2)} {gvs?.Measure}");
            _hvsCounterFunc.SetData($"{Math.Round(hvs?.Value ?? 0, 2)} {hvs?.Measure}");
            _electricCounterFunc.SetData($"{Math.Round(electricity?.Value ?? 0, 2)} {electricity?.Measure}");
        }

        /// <summary>
        /// Maps each server flag to its control in a fixed order: the all-off button first, then
        /// the sensors and valves, lights, door and alarm, and last the two payment flags.
        /// </summary>
        private List<SwitchableProperty> GetSwitchableProperties(ScadaValues values)
        {
            var switchableProperties = new List<SwitchableProperty>();
            switchableProperties.Add(new SwitchableProperty(values.BtnOnOff, _bigRedButton));
            switchableProperties.Add(new SwitchableProperty(values.Leak1, _checkWaterFunc));
            switchableProperties.Add(new SwitchableProperty(values.ValveHVS, _valveHvsFunc));
            switchableProperties.Add(new SwitchableProperty(values.ValveGVS, _valveGvsFunc));
            switchableProperties.Add(new SwitchableProperty(values.ValveHeating, _warmValveFunc));
            switchableProperties.Add(new SwitchableProperty(values.Leak2, _chechWarmFunc));
            switchableProperties.Add(new SwitchableProperty(values.Light, _lightFunc));
            switchableProperties.Add(new SwitchableProperty(values.Outlet, _outletFunc));
            switchableProperties.Add(new SwitchableProperty(values.Door, _checkMoveFunc));
            switchableProperties.Add(new SwitchableProperty(values.Security, _alarmFunc));
            switchableProperties.Add(new SwitchableProperty(values.OffElectr, _offLightCash));
            switchableProperties.Add(new SwitchableProperty(values.OffWater, _offGVCCash));
            return switchableProperties;
        }

        /// <summary>
        /// Looks at the log entries from this poll only; both leak sensors show the same text, and
        /// the intrusion message appears only while the alarm switch is on.
        /// </summary>
        private void ShowMessages(List<ScadaLogModel> logs)
        {
            if (logs.Any(w => w.Key == "Датчик протечки(вода)" && w.NextValue == "1"))
            {
                Toast.MakeText(this, "Сработал датчик протечки", ToastLength.Long).Show();
            }

            if (logs.Any(w => w.Key == "Датчик протечки отопление" && w.NextValue == "1"))
            {
                Toast.MakeText(this, "Сработал датчик протечки", ToastLength.Long).Show();
            }

            if (logs.Any(w => w.Key == "Сигнализация" && w.NextValue == "1" && _alarmFunc.Holder.IsOn))
            {
                Toast.MakeText(this, "Сработал датчик вторжения", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// The first call only stores a baseline, so nothing is logged or shown on the first poll.
        /// Later calls save every entry produced by comparing against the previous snapshot,
        /// replace the snapshot, then show messages for those entries.
        /// </summary>
        private void SetDiffrents(ScadaValues values)
        {
            if (_lastValues == null)
            {
                _lastValues = values;
                return;
            }

            var logs = values.Log(_lastValues);
            var db = CommonDb.GetDb();
            foreach (var i in logs)
            {
                db.SaveItem(i);
            }

            _lastValues = values;
            ShowMessages(logs);
        }
        
        /// <summary>
        /// Stops the polling thread before the base disposal so it does not keep running against a
        /// disposed activity.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_thread != null && _thread.IsAlive)
            {
                _thread.Abort();
            }

            base.Dispose(disposing);
        }

        #region Не использованные события

        /// <summary>
        /// Present because the activity implements the selection listener and passes itself to the
        /// apartment dialog; item taps are handled by the dialog's own callback.
        /// </summary>
        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
        }

        public void OnNothingSelected(AdapterView parent)
        {
        }
        #endregion
    }
}
