/*
 * Pairs a dialog button's caption with an optional click handler. Once built, the handler can only
 * be replaced from inside this assembly.
 */
using System;
using Android.Content;

namespace SydaNex.Helpers.AlertDIalog
{
    public class AlertDialogButtonModel
    {
        public string Name { get; set; }
        public EventHandler<DialogClickEventArgs> Function { get; internal set; }
                
        public AlertDialogButtonModel(string name, EventHandler<DialogClickEventArgs> function = null)
        {
            Name = name;
            Function = function;
        }
    }
}
