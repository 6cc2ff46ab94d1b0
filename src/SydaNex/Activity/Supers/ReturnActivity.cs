/*
 * Base class for screens whose toolbar home button shows a back arrow and closes the screen.
 */
using Android.OS;
using Android.Views;

namespace SydaNex.Activity.Supers
{
    public abstract class ReturnActivity : BaseActivity
    {
        protected sealed override int? ResourceBar { get; } = Resource.Drawable.back;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    // Set right after Finish, so the closing screen slides out to the right
                    // instead of using the default animation.
                    OverridePendingTransition(Resource.Animation.slide_enter_left,Resource.Animation.slide_exit_right);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
