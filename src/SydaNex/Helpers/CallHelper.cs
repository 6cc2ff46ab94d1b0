/*
 * Places a phone call to a number the user confirms. CallList handles a list of numbers: an empty
 * list does nothing, a single number goes straight to confirmation, and several numbers are first
 * offered in a pick list. Call asks for confirmation and then hands the prepared intent to the
 * caller's start delegate, so the caller decides how the activity is launched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net;

namespace SydaNex.Helpers
{
    public class CallHelper
    {
        public static void CallList(List<string> numbers, Context context, Action<Intent> start)
        {
            if (!numbers.Any())
            {
                return;
            }
            if (numbers.Count == 1)
            {
                Call(numbers.First(), context, start);
                return;
            }
            var dialogBuilder = new AlertDialog.Builder(context);
            dialogBuilder.SetItems(numbers.ToArray(), (sender, args) =>
            {
                // args.Which is the index of the tapped item. It indexes the same list that filled
                // the dialog, so it always matches a number.
                Call(numbers[args.Which], context, start);
            });
            dialogBuilder.SetTitle("Выберите номер телефона");
            dialogBuilder.SetNegativeButton("Отмена", delegate { });
            dialogBuilder.Show();
        }

        public static void Call(string number, Context context, Action<Intent> start)
        {
            // On API 22 and below the intent places the call directly. From API 23 on, it opens
            // the dialer with the number filled in.
            var intentType = Android.OS.Build.VERSION.SdkInt <= Android.OS.BuildVersionCodes.LollipopMr1
                ? Intent.ActionCall
                : Intent.ActionDial;

            var alert = new AlertDialog.Builder(context);
            alert.SetMessage("Позвонить по номеру " + number + "?");
            alert.SetNeutralButton("Позвонить", (sender, args) =>
            {
                
                var uri = Android.Net.Uri.Parse("tel:" + number);
                var intent = new Intent(intentType, uri);
                // The intent is only built once the user confirms, and the start delegate runs it.
                start(intent);
            });
            alert.SetNegativeButton("Отмена", delegate { });
            alert.Show();
        }
    }
}
