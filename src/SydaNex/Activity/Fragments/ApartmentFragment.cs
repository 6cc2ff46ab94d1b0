/*
 * Apartment control screen. A background thread polls all SCADA values in an endless loop and
 * posts each snapshot to the UI thread. There, the meter texts are set, and every switch, sensor
 * label and the all-off button is set from the snapshot's "1"/other flags. Each snapshot is
 * compared with the previous one: changed entries other than temperature and meter readings are
 * saved to the local database, and leak or intrusion entries raise toasts. Tapping a switch sends
 * a command and calls the shared delay action, which makes the poller wait and read again before
 * the screen is refreshed. The thread ends once the fragment is detached from its activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Shared.Models;
using Shared.WebService;
using SetValueEnum = Shared.WebService.SetValueEnum;

namespace SydaNex.Activity.Fragments
{
    
    [Activity(Theme = "@style/MyCustomTheme", Label = "mobileAppSYNETOAndroid", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ApartmentFragment : Super.BaseFragment
    {
        /// <summary>
        /// Previous snapshot used for the comparison. It is null until the first update, which only
        /// stores it.
        /// </summary>
        private ScadaValues _lastValues;
        private Thread _thread;
        /// <summary>
        /// Milliseconds the poller must wait before it trusts a new read. The UI thread sets it to
        /// 5000 and the poller clears it back to 0.
        /// </summary>
        private int _sleepTime;
        /// <summary>
        /// Handed to every switch and to the big button, so any user command postpones the next
        /// refresh.
        /// </summary>
        private Action _delayThread;
        
        private TextView _temp;
        private TextView _textAllOff;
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

        /// <summary>
        /// Wrappers that bind each view to the ISwitchable or text behaviour that polling uses to
        /// repaint it.
        /// </summary>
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
        /// <summary>
        /// Composite switches driven by the OffElectr and OffWater flags. They forward to
        /// BadSetOn/BadSetOff of the light, outlet and hot-water wrappers.
        /// </summary>
        private ActionSwitch _offLightCash;
        private ActionSwitch _offGVCCash;

        protected override string SupportTitle { get; } = "Счетчики";

        protected override int LayoutResId { get; } = Resource.Layout.fragment_apartment;

        protected override void LoadSuncElements()
        {
            base.LoadSuncElements();
            // Each call restarts the wait at 5000 ms. For example, with taps at t=0 and t=3 s, the
            // poller sleeps from 0 to 5 s, finds 5000 again, sleeps from 5 to 10 s, and only then
            // publishes a read.
            _delayThread = () => { _sleepTime = 5000;};
            _temp = FragmentView.FindViewById<TextView>(Resource.Id.temp);
            _textAllOff = FragmentView.FindViewById<TextView>(Resource.Id.textAllOff);
            _textAllOffButton = FragmentView.FindViewById<Button>(Resource.Id.textAllOffButton);
            _chechWater = FragmentView.FindViewById<Button>(Resource.Id.chechWater);
            _slideViewValveHvs = FragmentView.FindViewById<View>(Resource.Id.slideViewValveHvs);
            _slideViewValveGvs = FragmentView.FindViewById<View>(Resource.Id.slideViewValveGvs);
            _checkWarm = FragmentView.FindViewById<Button>(Resource.Id.checkWarm);
            _warmValve = FragmentView.FindViewById<View>(Resource.Id.warmValve);
            _light = FragmentView.FindViewById<View>(Resource.Id.light);
            _outlet = FragmentView.FindViewById<View>(Resource.Id.outlet);
            _checkMove = FragmentView.FindViewById<Button>(Resource.Id.checkMove);
            _alarm = FragmentView.FindViewById<View>(Resource.Id.alarm);
            _electricCounter = FragmentView.FindViewById<TextView>(Resource.Id.electricCounter);
            _hvsCounter = FragmentView.FindViewById<TextView>(Resource.Id.hvsCounter);
            _gvsCounter = FragmentView.FindViewById<TextView>(Resource.Id.gvsCounter);
            _warmCounter = FragmentView.FindViewById<TextView>(Resource.Id.warmCounter);
            // The CheckClick wrappers build their SwitchHolder in the constructor, which also
            // hooks the tap handler.
            _bigRedButton = new BigRedButton(_textAllOffButton,_textAllOff );
            _checkWaterFunc = new CheckNonClick(_chechWater );
            _valveHvsFunc = new ChechClickValve(_slideViewValveHvs,"",_delayThread );
            _valveGvsFunc = new ChechClickValve(_slideViewValveGvs,"Отключено за неуплату",_delayThread );
            _chechWarmFunc = new CheckNonClick(_checkWarm );
            _warmValveFunc = new ChechClickValve(_warmValve,"Отключено за неуплату",_delayThread );
            _lightFunc = new ChechClickValve(_light ,"Отключено за неуплату",_delayThread );
            _outletFunc = new ChechClickValve(_outlet ,"Отключено за неуплату",_delayThread );
            _checkMoveFunc = new CheckNonClick(_checkMove );
            _alarmFunc = new ChechClickValve(_alarm,"",_delayThread );
            _electricCounterFunc = new OnlyText(_electricCounter );
            _hvsCounterFunc = new OnlyText(_hvsCounter);
            _gvsCounterFunc = new OnlyText(_gvsCounter );
            _warmCounterFunc = new OnlyText(_warmCounter );
            // The first value is sent when a tap turns the switch on, the second when it turns it
            // off.
            _valveHvsFunc.InitAction(SetValueEnum.OpenValveHVS,SetValueEnum.CloseValveHVS);
            _valveGvsFunc.InitAction(SetValueEnum.OpenValveGVS,SetValueEnum.CloseValveGVS);
            _warmValveFunc.InitAction(SetValueEnum.OpenValveWarm ,SetValueEnum.CloseValveWarm );
            _lightFunc.InitAction(SetValueEnum.TurnOnLight ,SetValueEnum.TurnOffLight );
            _outletFunc.InitAction(SetValueEnum.TurnOnOutlet ,SetValueEnum.TurnOffOutlet );
            _alarmFunc.InitAction(SetValueEnum.TurnOnAlarm ,SetValueEnum.TurnOffAlarm );
            // On/off of the OffElectr flag is forwarded to both the light and the outlet wrappers.
            _offLightCash = new ActionSwitch(() =>
            {
                _lightFunc.BadSetOn();
                _outletFunc.BadSetOn();
            }, () =>
            {
                _lightFunc.BadSetOff();
                _outletFunc.BadSetOff();
            } );
            _offGVCCash = new ActionSwitch(() =>
            {
                _valveGvsFunc.BadSetOn();
            }, () =>
            {
                _valveGvsFunc.BadSetOff();
            } );
            // Flips the button's local state first, so the command matches the new state: on sends
            // TurnOffAll (BtnOnOff "1" is "Выключить все") and off sends TurnOnAll.
            _textAllOffButton.Click += (sender, args) =>
            {
                _delayThread?.Invoke();
                _bigRedButton.IsOn = !_bigRedButton.IsOn;
                ScadaService.SetValue(_bigRedButton.IsOn ? SetValueEnum.TurnOffAll : SetValueEnum.TurnOnAll);
            };
            // Started last, after every wrapper exists, because each snapshot is applied to them.
            _thread = new Thread(UpdateAll);
            _thread.Start();
        }

        private void UpdateAll()
        {
            // There is no pause between ordinary polls, so the loop runs as often as GetAllValues
            // returns, until the fragment is detached.
            while (Activity != null)
            {
                var values = ScadaService.GetAllValues();
                System.Console.WriteLine(JsonConvert.SerializeObject(values));
                // After a command, the snapshot taken before the wait is thrown away. The loop
                // sleeps and reads again, and repeats while new commands keep arriving during the
                // sleep.
                while(_sleepTime != 0)
                {
                    var time = _sleepTime;
                    _sleepTime = 0;
                    Thread.Sleep(time);
                    values = ScadaService.GetAllValues();
                }
                // May be null when the service returns nothing; Update then skips the whole cycle.
                Update(values);
            }
        }
        
        private void Update(ScadaValues values)
        {
            if (values == null)
            {
                return;
            }
            // Activity is null once the fragment is detached, and the snapshot is then dropped.
            // Widgets are touched only on the UI thread.
            Activity?.RunOnUiThread(() =>
            {
                FillFromValues(values);
                // Runs after FillFromValues, so the toasts in ShowMessages see widgets that are
                // already repainted from this snapshot.
                SetDiffrents(values);
            });
        }

        private void FillFromValues(ScadaValues values)
        {
            if (values == null)
            {
                return;
            }
            _temp.Text = values.Temp;
            _warmCounterFunc.SetData($"{values.MeterHeating} Гкал");
            _gvsCounterFunc.SetData($"{values.MeterWaterHot} м3");
            _hvsCounterFunc.SetData($"{values.MeterWaterС} м3");
            _electricCounterFunc.SetData($"{values.MeterKWt} кВтч");
            var switchs = GetSwitchableProperties(values);
            // Each entry turns its target on for "1" and off for anything else.
            switchs.ForEach(w => w.Execute());
        }

        /// <summary>
        /// Pairs each SCADA flag with its widget wrapper; a new flag reaches the UI only through an
        /// entry here. Any value other than "1", including null, turns the target off.
        /// </summary>
        private List<SwitchableProperty> GetSwitchableProperties(ScadaValues values)
        {
            var switchs = new List<SwitchableProperty>
            {
                new SwitchableProperty(values.BtnOnOff, _bigRedButton),
                new SwitchableProperty(values.Leak1, _checkWaterFunc),
                new SwitchableProperty(values.ValveHVS, _valveHvsFunc),
                new SwitchableProperty(values.ValveGVS, _valveGvsFunc),
                new SwitchableProperty(values.ValveHeating, _warmValveFunc),
                new SwitchableProperty(values.Leak2, _chechWarmFunc),
                new SwitchableProperty(values.Light, _lightFunc),
                new SwitchableProperty(values.Outlet, _outletFunc),
                new SwitchableProperty(values.Door, _checkMoveFunc),
                new SwitchableProperty(values.Security, _alarmFunc),
                new SwitchableProperty(values.OffElectr, _offLightCash),
                new SwitchableProperty(values.OffWater, _offGVCCash),
            };
            return switchs;
        }
        
        private void ShowMessages(List<ScadaLogModel> logs)
        {
            // The keys are compared with the text keys of the entries from values.Log, and only
            // changes to the value "1" count. Both leak sensors show the same toast.
            if (logs.Any(w => w.Key == "Датчик протечки(вода)" && w.NextValue == "1"))
            {
                Toast.MakeText(Activity, "Сработал датчик протечки", ToastLength.Long).Show();
            }
            
            if (logs.Any(w => w.Key == "Датчик протечки отопление" && w.NextValue == "1"))
            {
                Toast.MakeText(Activity, "Сработал датчик протечки", ToastLength.Long).Show();
            }
            // Also requires the alarm holder's IsOn, which taps and polling both set.
            if (logs.Any(w => w.Key == "Сигнализация" && w.NextValue == "1" && _alarmFunc.Holder.IsOn))
            {
                Toast.MakeText(Activity, "Сработал датчик вторжения", ToastLength.Long).Show();
            }
        }

        private void SetDiffrents(ScadaValues values)
        {
            // The first snapshot is only stored, so nothing is logged or announced at startup.
            if (_lastValues == null)
            {
                _lastValues = values;
                return;
            }
            var logs = values.Log(_lastValues);
            var db = SelreDex.Models.CommonDb.GetDb();
            foreach (var item in logs)
            {
                // Temperature and the four meter readings are left out of the saved log; every
                // other returned entry gets one SaveItem call.
                if (item.Key != "Температура" &&
                    item.Key != "Счетчик гвс" &&
                    item.Key != "Счетчик хвс" &&
                    item.Key != "Счетчик электроэнергии" &&
                    item.Key != "Счетчик тепла")
                    db.SaveItem(item);
            }
            // Replaced after saving, so the next comparison runs against this snapshot.
            _lastValues = values;
            ShowMessages(logs);
        }

        /// <summary>
        /// Adapts two delegates to ISwitchable; a null delegate makes that direction do nothing.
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
            /// Only the exact string "1" means on. For example, "0", "" or null all call SetOff.
            /// </summary>
            public void Execute()
            {
                if (Value == "1")
                {
                    Object.SetOn();
                }
                else
                {
                    Object.SetOff();
                }
            }
        }

        /// <summary>
        /// Two-button slider. For on, the SlideView is moved to the left edge, and for off to the
        /// right edge, and the button text colours are swapped. _isOn changes only through the IsOn
        /// setter, so direct SetOn/SetOff calls repaint without changing IsOn.
        /// </summary>
        private class SwitchHolder
        {
            private readonly Action _action;
            public View Layout { get; }
            public Button LeftButton { get; }
            public Button RightButton { get; }
            public View SlideView { get; }
            public FrameLayout FrameLayout { get; set; }
            public bool IsDisable { get; set; }
            public string Message { get; set; }

            private bool _isOn;
            public bool IsOn
            {
                get => _isOn;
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

            public SwitchHolder(View layout, Action action)
            {
                _action = action;
                Layout = layout;
                // The layout must contain frameLayout, leftButton, rightButton and view.
                // SlideView's LayoutParameters must be FrameLayout.LayoutParams, or the casts in
                // SetOn/SetOff throw.
                FrameLayout = layout.FindViewById<FrameLayout>(Resource.Id.frameLayout);
                LeftButton = layout.FindViewById<Button>(Resource.Id.leftButton);
                RightButton = layout.FindViewById<Button>(Resource.Id.rightButton);
                SlideView = layout.FindViewById<View>(Resource.Id.view);
                // Painted off while _isOn is still false, so the picture and the flag start in
                // agreement.
                SetOff();
                Layout.Clickable = true;
                Layout.Click += ClickElem;
            }
            
            /// <summary>
            /// Disabled holders ignore taps. Otherwise IsOn is flipped, which repaints, and then
            /// the action runs and reads the new IsOn.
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

            public void SetOn()
            {
                // The changed gravity takes effect only because LayoutParameters is assigned back,
                // which makes the view lay out again.
                var layoutparams = ((FrameLayout.LayoutParams)SlideView.LayoutParameters);
                layoutparams.Gravity = GravityFlags.Left;
                SlideView.LayoutParameters = layoutparams;
                RightButton.SetTextColor(Android.Graphics.Color.White);
                LeftButton.SetTextColor(Android.Graphics.Color.Black);
            }

            public void SetOff()
            {
                var layoutparams = ((FrameLayout.LayoutParams)SlideView.LayoutParameters);
                layoutparams.Gravity = GravityFlags.Right;
                SlideView.LayoutParameters = layoutparams;
                RightButton.SetTextColor(Android.Graphics.Color.Black);
                LeftButton.SetTextColor(Android.Graphics.Color.White);
            }
        }

        private class ChechClickNotValve : CheckClick
        {
            public ChechClickNotValve(View viewHolder, string textError, Action delayThread) : base(viewHolder, textError, delayThread)
            {
            }

            protected override string OffName  { get; } = "Выкл";

            protected override string OnName  { get; } = "Вкл";
        }
        
        private class ChechClickValve : CheckClick
        {
            public ChechClickValve(View viewHolder, string textError, Action delayThread) : base(viewHolder,textError, delayThread)
            {
            }

            protected override string OffName  { get; } = "Закр";

            protected override string OnName  { get; } = "Отк";
        }

        /// <summary>
        /// Base class for tappable two-state switches. Its tap action asks for the poll delay, then
        /// sends WhenIs after turning on, or WhenNotIs after turning off. OffName and OnName
        /// are read in this constructor. That works because the derived auto-property initializers
        /// run before the base constructor.
        /// </summary>
        private abstract class CheckClick : ISwitchable
        {
            protected abstract string OffName { get; }
            protected abstract string OnName { get; }
            
            protected CheckClick(View viewHolder, string textError, Action delayThread)
            {
                // The lambda reads Holder at tap time, after the constructor has assigned it.
                Holder = new SwitchHolder(viewHolder, () =>
                {
                    // The delay is requested first, even when no command is configured, so no
                    // snapshot read before the command repaints the switch.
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
                Holder.RightButton.Text = OffName;
                Holder.LeftButton.Text = OnName;
            }

            public SwitchHolder Holder { get; set; }
            public SetValueEnum? WhenIs { get; set; }
            public SetValueEnum? WhenNotIs { get; set; }

            /// <summary>
            /// Until this is called, taps only repaint and delay; no command is sent.
            /// </summary>
            public void InitAction(SetValueEnum whenIs, SetValueEnum whenNotIs)
            {
                WhenIs = whenIs;
                WhenNotIs = whenNotIs;
            }

            /// <summary>
            /// Repaints and sets Holder.IsOn, so the next tap flips the painted state.
            /// </summary>
            public void SetOn()
            {
                Holder.IsOn = true;
            }

            public void SetOff()
            {
                Holder.IsOn = false;
            }

            public void BadSetOn() {}

            public void BadSetOff() {}
        }

        /// <summary>
        /// Read-only sensor label: on sets the alarm text with a red background, off sets the
        /// normal text with a green one. It starts off.
        /// </summary>
        private sealed class CheckNonClick :
            ISwitchable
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
                RightLabel.SetBackgroundResource(Resource.Drawable.tv_red);
            }

            public void SetOff()
            {
                RightLabel.Text = "В порядке";
                RightLabel.SetBackgroundResource(Resource.Drawable.tv_green);
            }
        }

        /// <summary>
        /// Unlike SwitchHolder, SetOn/SetOff here also update _isOn, so the tap handler flips
        /// whatever the last snapshot or tap set.
        /// </summary>
        private sealed class BigRedButton : ISwitchable
        {
            private readonly TextView _textAllOff;
            private readonly Button _button;

            private bool _isOn;
            public bool IsOn
            {
                get => _isOn;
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
                _button.SetBackgroundResource(Resource.Drawable.rez_curll_red);
                _isOn = true;
            }

            public void SetOff()
            {
                _textAllOff.Text = "Полное\nвыключение";
                _button.Text = "Вкл";
                _button.SetBackgroundResource(Resource.Drawable.rez_curll_white);
                _isOn = false;
            }
        }

        /// <summary>
        /// Plain text sink used for the meter readings, which carry their unit already appended.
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

        
        /// <summary>
        /// Shared contract that lets SwitchableProperty drive any wrapper from a "1"/other flag.
        /// </summary>
        interface ISwitchable
        {
            void SetOn();
            void SetOff();
        }

        /// <summary>
        /// Stops the polling thread if it is still running, so the loop no longer posts snapshots
        /// to this fragment.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_thread != null && _thread.IsAlive)
            {
                _thread.Abort();
            }
            base.Dispose(disposing);
        }
    }
}
