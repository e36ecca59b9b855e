// Stand-in for AndroidX.AppCompat and AndroidX.DrawerLayout on the phone stand-in: the action bar, toolbar and menu drawer.
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using AndroidX.DrawerLayout.Widget;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        ActionBar _actionBar;
        /// <summary>The app's theme gives every screen an action bar; a toolbar set in its place takes over.</summary>
        public ActionBar SupportActionBar => _actionBar ??= new ActionBar (this);
        /// <summary>
        /// The toolbar is ignored: a fresh action bar tied to the activity replaces the old one,
        /// whereas AppCompat shows the title and menu in the toolbar itself.
        /// </summary>
        public void SetSupportActionBar (AndroidX.AppCompat.Widget.Toolbar toolbar) => _actionBar = new ActionBar (this);
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Android.App.Activity _activity;
        internal ActionBar (Android.App.Activity activity) { _activity = activity; }
        public string Title { get => _activity.Title; set => _activity.Title = value; }
        public void SetDisplayHomeAsUpEnabled (bool showHomeAsUp) { }
        public void SetHomeButtonEnabled (bool enabled) { }
        public void SetHomeAsUpIndicator (int resId) { }
    }

    /// <summary>The drawer's menu button: Home opens or closes the drawer.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        readonly DrawerLayout.Widget.DrawerLayout _drawer;

        public ActionBarDrawerToggle (Android.App.Activity activity, DrawerLayout.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            _drawer = drawerLayout;
        }

        public void SyncState () { }
        public void OnConfigurationChanged (Configuration newConfig) { }

        public bool OnOptionsItemSelected (IMenuItem item)
        {
            if (item?.ItemId != Android.Resource.Id.Home) return false;
            if (_drawer.IsDrawerOpen) _drawer.CloseDrawers (); else _drawer.OpenDrawer ();
            return true;
        }

        public virtual void OnDrawerOpened (Android.Views.View drawerView) { }
        public virtual void OnDrawerClosed (Android.Views.View drawerView) { }
        public virtual void OnDrawerSlide (Android.Views.View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged (int newState) { }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar (Context context) : base (context) { }
        public Toolbar (Context context, IAttributeSet attrs) : base (context, attrs) { }
    }
}

namespace AndroidX.AppCompat.View.Menu { internal sealed class Placeholder { } }
namespace AndroidX { internal sealed class Placeholder { } }

namespace AndroidX.DrawerLayout.Widget
{
    /// <summary>The last child is the drawer (as in the layouts); opening and closing tell the listener.</summary>
    public class DrawerLayout : ViewGroup
    {
        IDrawerListener _listener;

        public DrawerLayout (Context context) : base (context) { }
        public DrawerLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }

        public interface IDrawerListener
        {
            void OnDrawerOpened (View drawerView);
            void OnDrawerClosed (View drawerView);
            void OnDrawerSlide (View drawerView, float slideOffset);
            void OnDrawerStateChanged (int newState);
        }

        internal bool IsDrawerOpen;
        View Drawer => ChildCount > 0 ? GetChildAt (ChildCount - 1) : null;

        public void SetDrawerListener (IDrawerListener listener) => _listener = listener;

        internal void OpenDrawer ()
        {
            if (IsDrawerOpen || Drawer == null) return;
            IsDrawerOpen = true;
            // Only one slide event, at the final offset, and no state change are sent here;
            // Android reports the slide as it moves and calls OnDrawerStateChanged as the drawer
            // settles.
            _listener?.OnDrawerSlide (Drawer, 1f);
            _listener?.OnDrawerOpened (Drawer);
        }

        public void CloseDrawers ()
        {
            if (!IsDrawerOpen) return;
            IsDrawerOpen = false;
            _listener?.OnDrawerSlide (Drawer, 0f);
            _listener?.OnDrawerClosed (Drawer);
        }
    }
}
