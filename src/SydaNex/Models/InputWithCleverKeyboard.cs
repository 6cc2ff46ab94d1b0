/*
 * An EditText subclass that adds no behaviour; its two constructors let it be created in code or
 * inflated from layout XML with attributes.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace SelreDex.Models
{
    public class InputWithCleverKeyboard : EditText
    {
        public InputWithCleverKeyboard(Context context) : base(context)
        {
        }

        public InputWithCleverKeyboard(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
