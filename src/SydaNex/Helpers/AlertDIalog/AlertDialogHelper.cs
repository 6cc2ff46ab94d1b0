/*
 * Builds and shows a modal alert with a title, a message and up to two optional buttons. Each
 * button is described by an AlertDialogButtonModel.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Views;

namespace SydaNex.Helpers.AlertDIalog
{
    public static class AlertDialogHelper
    {
        public static void ShowAlertDialog(Context context, string title, string message, AlertDialogButtonModel positiveButton = null, AlertDialogButtonModel negativeButton = null)
        {
            var alert = new AlertDialog.Builder(context)
                .SetTitle(title)
                .SetMessage(message);
            
            if (positiveButton != null)
            {
                // The button's handler is passed straight to the builder. A button with a null
                // Function still shows, and Android's default click then dismisses the dialog.
                alert.SetPositiveButton(positiveButton.Name, positiveButton.Function);
            }
            
            if (negativeButton != null)
            {
                alert.SetNegativeButton(negativeButton.Name, negativeButton.Function);
            }
            
            // Turning off cancel stops the back key and outside taps from closing the dialog. Only
            // the supplied buttons can dismiss it.
            alert.SetCancelable(false);
            alert.Create().Show();
        }
    }
}
