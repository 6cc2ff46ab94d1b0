/*
 * Declares an empty internal class that adapts no data and has no members.
 */
using Android.Support.V7.Widget;
using Android.Views;

namespace SydaNex.Adapters
{
    class QualityAdapter
    {
    }
}
