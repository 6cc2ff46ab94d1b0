/*
 * Shows a date picker dialog that opens on today's date and hands the chosen date to a callback.
 * NewInstance stores the callback in the fragment. OnCreateDialog builds the dialog with the
 * fragment itself as listener. OnDateSet turns the picker's zero-based month back into a DateTime
 * and passes it on.
 */
using System;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Content;

namespace SydaNex.Activity.Fragments
{
    public class DatePickerFragment : DialogFragment,
                                      DatePickerDialog.IOnDateSetListener
    {
        // TAG can be any string of your choice.
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

        // Initialize this value to prevent NullReferenceExceptionsss.
        Action<DateTime> _dateSelectedHandler = delegate { };

        public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected)
        {
            DatePickerFragment frag = new DatePickerFragment();
            frag._dateSelectedHandler = onDateSelected;
            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently = DateTime.Now;
            // Month - 1 is needed because the Android picker counts months from zero, so March (3)
            // is passed as 2.
            DatePickerDialog dialog = new DatePickerDialog(Activity,
                                                           this,
                                                           currently.Year,
                                                           currently.Month - 1,
                                                           currently.Day);
            return dialog;
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Note: monthOfYear is a value between 0 and 11, not 1 and 12!
            DateTime selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
            // The date is logged under TAG before the handler runs, so the log entry appears even
            // if the handler throws.
            Log.Debug(TAG, selectedDate.ToLongDateString());
            _dateSelectedHandler(selectedDate);
        }

    }
}
