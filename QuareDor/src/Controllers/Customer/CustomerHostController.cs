/*
 * Hosts the customer area of the app: one activity with a toolbar, a left navigation drawer and a
 * frame that shows one fragment at a time. OnCreate builds the drawer menu and creates one
 * instance of each screen fragment. It then picks the first screen from the static FragmentToOpen,
 * which other code can set before starting the activity. Drawer clicks and the public Show methods
 * all go through ShowFragment, which replaces the fragment tracked in fragmentCurrent. The file
 * also holds a drawer toggle that filters drawer events by view tag, and the customer base classes
 * for fragments and activities; the activity base supplies sign-out, toolbar setup and Home and
 * back handling.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using TelraZo;
using TelraZo.Services;
using DalraNix;
using DalraNix.Widgets;
using DalraNix.Widgets.Adapters;
using QuareDor.Controllers.Customer.Classes;
using QuareDor.Controllers.Customer.FindClass;
using QuareDor.Controllers.Customer.Notifications;
using QuareDor.Controllers.Customer.Settings;
using QuareDor.Controllers.Shared;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace QuareDor.Controllers.Customer
{
    [Activity(Label = "BookFit", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CustomerHostController : _BaseCustomerController
    {
        private MyActionBarDrawerToggle drawerToggle;
        private DrawerLayout layoutMenuDrawer;
        private ListView listMenu;

        public const string OPEN_ACTIVITY_KEY = "QuareDor.Controllers.Customer.CustomerHostController.LaunchFragment";
        public const string FRAGMENT_NOTIFICATIONS = "Notifications";
        public const string FRAGMENT_FIND_A_CLASS = "FindAClass";


        /// <summary>
        /// Static, so it can be set before the activity exists; SetLaunchFragment reads it once
        /// during OnCreate and then clears it, so a later creation opens the bookings screen again.
        /// </summary>
        public static string FragmentToOpen = null;

        //Fragment Hosts
        FrameLayout fragmentContainer = null;
        /// <summary>
        /// The fragment now in fragmentContainer; ShowFragment compares against it by reference and
        /// skips re-adding the screen that is already shown.
        /// </summary>
        Fragment fragmentCurrent = null;

        ClassBookingsController fragmentBookings = null;
        NotificationsController fragmentNotifications = null;
        SettingsFragment fragmentSettings = null;
        FindClassConnectionsFragment fragmentFindConnections = null;
        /// <summary>
        /// OnBackPressed pops this to restore fragmentCurrent after popping the fragment manager's
        /// back stack.
        /// </summary>
        Stack<Fragment> fragmentStack = null;

        public CustomerHostController() : base()
        {
        }

        public void ShowInitialFindAClass()
        {
            ShowFragment(fragmentFindConnections);
        }

        public void ShowNotifications()
        {
            ShowFragment(fragmentNotifications);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.screen_main);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            layoutMenuDrawer = FindViewById<DrawerLayout>(Resource.Id.layoutMenuDrawer);
            listMenu = FindViewById<ListView>(Resource.Id.listMenu);
            // MyActionBarDrawerToggle casts the drawer view's Tag to int and forwards drawer
            // events to the toolbar toggle only when it is 0.
            listMenu.Tag = 0; //just for navigation frag items

            // LeftDrawer_ItemClick maps positions 0 to 4 to these entries in the order written, so
            // position 3 is Notifications; reordering or adding an entry here needs a matching
            // change there.
            var menuItems = new Dictionary<string, int>() 
            {
                { "My Bookings", Resource.Mipmap.icon_nav_mybookings },
                { "Find a Class", Resource.Mipmap.icon_nav_findclass },
                { "Settings", Resource.Mipmap.icon_nav_settings },
                { FRAGMENT_NOTIFICATIONS, Resource.Mipmap.icon_nav_notification },
                { "Sign out", Resource.Mipmap.icon_nav_exit }
            };

            listMenu.Adapter = new MenuAdapter(this, menuItems);

            drawerToggle = new MyActionBarDrawerToggle(this, layoutMenuDrawer, Resource.String.openDrawer, Resource.String.closeDrawer);
            listMenu.ItemClick += LeftDrawer_ItemClick;
            layoutMenuDrawer.SetDrawerListener(drawerToggle);

            fragmentContainer = FindViewById<FrameLayout>(Resource.Id.fragmentContainer);
            // These instances live as long as the activity and are reused, so switching screens
            // re-adds the same fragment object. They and the drawer must exist before
            // SetLaunchFragment runs, because ShowFragment uses both.
            fragmentBookings = new ClassBookingsController();
            fragmentNotifications = new NotificationsController();
            fragmentSettings = new SettingsFragment();
            fragmentFindConnections = new FindClassConnectionsFragment();
            fragmentStack = new Stack<Fragment>();

            //determine if we need to launch a fragment
            SetLaunchFragment();

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.icon_toolbar_menu);

            // Syncs the toggle's indicator with the drawer's current open or closed state;
            // OnPostCreate repeats this after state has been restored.
            drawerToggle.SyncState();
        }

        protected override void SetUI()
        {
            base.SetUI();
            var txtVersion = FindTextView(Resource.Id.txtVersion);
            var info = PackageManager.GetPackageInfo(this.PackageName, 0);

            // Shows the installed package's version and appends AppBuild in brackets when it is
            // set. VersionName 2.1 and VersionCode 40 give "v2.1 (40)", or "v2.1 (40) [X]" when
            // AppBuild is X.
            if (string.IsNullOrWhiteSpace(SharedAppSettings.Current.AppBuild))
                txtVersion.SetText(string.Format("v{0} ({1})", info.VersionName, info.VersionCode), TextView.BufferType.Normal);
            else
                txtVersion.SetText(string.Format("v{0} ({1}) [{2}]",info.VersionName, info.VersionCode, SharedAppSettings.Current.AppBuild), TextView.BufferType.Normal);
           
        }
        private void SetLaunchFragment()
        {
            // Any value other than FRAGMENT_NOTIFICATIONS falls through to the bookings screen,
            // including null and FRAGMENT_FIND_A_CLASS.
            switch(FragmentToOpen)
            {
                case FRAGMENT_NOTIFICATIONS:
                    ShowFragment(fragmentNotifications);
                    break;
                default:
                    ShowFragment(fragmentBookings);
                    break;
            }
            FragmentToOpen = null;
        }
        /// <summary>
        /// Swaps the shown screen in one committed transaction: it removes the current fragment, if
        /// there is one, adds the new one under the tag "currentFragment", then closes the drawer.
        /// Choosing the screen already shown only closes the drawer, because adding an
        /// already-added fragment instance again is rejected by the fragment manager.
        /// </summary>
        private void ShowFragment(Fragment fragment)
        {
            if(fragment == fragmentCurrent)
            {
                layoutMenuDrawer.CloseDrawers();
                return;
            }
            var transaction = SupportFragmentManager.BeginTransaction();
            if (fragmentCurrent != null)
            {
                transaction.Remove(fragmentCurrent);
            }
            transaction.Add(Resource.Id.fragmentContainer, fragment, "currentFragment");
            transaction.Commit();

            // Commit schedules the transaction rather than running it at once, so fragmentCurrent
            // records the requested screen before its views appear.
            fragmentCurrent = fragment;

            layoutMenuDrawer.CloseDrawers();

        }
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            drawerToggle.SyncState();
        }
        /// <summary>
        /// Home opens or closes the drawer through the toggle. Returning true also stops
        /// _BaseCustomerController.OnOptionsItemSelected from finishing the activity on Home.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    drawerToggle.OnOptionsItemSelected(item);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // The toggle must also receive configuration changes so that its indicator stays in
            // step with the drawer.
            drawerToggle.OnConfigurationChanged(newConfig);
        }

        /// <summary>
        /// When the fragment back stack has entries, this pops it and restores fragmentCurrent from
        /// fragmentStack. Otherwise it defers to _BaseCustomerController, which does nothing for
        /// this class, so pressing back at the root leaves the activity open.
        /// </summary>
        public override void OnBackPressed()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0)
            {
                SupportFragmentManager.PopBackStack();
                fragmentCurrent = fragmentStack.Pop();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Positions follow the order of menuItems in OnCreate; a position outside 0 to 4 does
        /// nothing.
        /// </summary>
        private void LeftDrawer_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            switch (e.Position)
            {
                case 0:
                    ShowFragment(fragmentBookings);
                    break;
                case 1:
                    ShowInitialFindAClass();
                    break;
                case 2:
                    ShowFragment(fragmentSettings);
                    break;
                case 3:
                    ShowFragment(fragmentNotifications);
                    break;
                case 4:
                    SignOut();
                    break;
            }
        }
    }

    /// <summary>
    /// Passes open, close and slide events on to ActionBarDrawerToggle only for drawer views whose
    /// Tag is 0, so views with another tag leave the indicator untouched. Each handler casts Tag to
    /// int, so every drawer view reaching it is expected to carry an int tag.
    /// </summary>
    public class MyActionBarDrawerToggle : ActionBarDrawerToggle
    {
        AppCompatActivity mHostActivity;
        public MyActionBarDrawerToggle(AppCompatActivity host, DrawerLayout drawerLayout, int openedResource, int closedResource) : base(host, drawerLayout, openedResource, closedResource)
        {
            mHostActivity = host;
        }
        public override void OnDrawerOpened(View drawerView)
        {
            var tag = (int)drawerView.Tag;
            if (tag == 0)
                base.OnDrawerOpened(drawerView);
        }

        public override void OnDrawerClosed(View drawerView)
        {
            var tag = (int)drawerView.Tag;
            if (tag == 0)
                base.OnDrawerClosed(drawerView);
        }

        public override void OnDrawerSlide(View drawerView, float slideOffset)
        {
            var tag = (int)drawerView.Tag;
            if (tag == 0)
                base.OnDrawerSlide(drawerView, slideOffset);
        }
    }

    public abstract class _BaseCustomerFragment : _SharedFragmentController
    {
        public _BaseCustomerFragment() : base()
        {

        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        /// <summary>
        /// When the fragment sits in a CustomerHostController, the title goes to that activity; in
        /// any other activity the shared base behaviour applies.
        /// </summary>
        protected override void SetTitle(string title)
        {
            if (BaseActivity != null && BaseActivity is CustomerHostController)
            {
                (BaseActivity as CustomerHostController).SetTitle(title);
                return;
            }
            base.SetTitle(title);
        }
    }

    /// <summary>
    /// Base for customer activities: back finishes every subclass except CustomerHostController,
    /// and toolbar Home finishes the activity unless a subclass handles Home itself, as the host
    /// does.
    /// </summary>
    public abstract class _BaseCustomerController : _SharedBaseController
    {
        public _BaseCustomerController() : base()
        {

        }

        /// <summary>
        /// This does not call the base OnBackPressed, so for the host activity back is handled
        /// entirely by CustomerHostController.OnBackPressed.
        /// </summary>
        public override void OnBackPressed()
        {
            if (this is CustomerHostController)
            { }
            else
            {
                Finish();
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void SetContentView(int layoutResID)
        {
            base.SetContentView(layoutResID);
        }

        /// <summary>
        /// After the shared setup, this binds the layout's toolbar, if it has one, as the support
        /// action bar; homeEnabled drives the up arrow and homeDisplayed the clickable Home button.
        /// </summary>
        protected override void SetToolbar(bool homeEnabled = true, bool homeDisplayed = true)
        {
            base.SetToolbar(homeEnabled, homeDisplayed);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            if (toolbar != null)
            {
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(homeEnabled);
                SupportActionBar.SetHomeButtonEnabled(homeDisplayed);
            }

        }
        /// <summary>
        /// Must be called on the UI thread, because the continuation is scheduled on the caller's
        /// synchronization context; HideLoading and the activity launch then run there.
        /// </summary>
        protected void SignOut()
        {
            ShowLoading();
            DortebexApp.Customer.Accounts.Logout().ContinueWith (task =>
            {
                HideLoading();
                if (task.Exception == null)
                {
                    // Only a true result leaves the session: ClearTask with NewTask starts
                    // SyncController in a fresh task, so back cannot return to customer screens. A
                    // false result only hides the loading view.
                    if (task.Result)
                        LaunchActivity(typeof(SyncController), ActivityFlags.ClearTask | ActivityFlags.NewTask);
                }
                else
                {
                    // A failed logout keeps the user on the current screen and reports the error
                    // through HandleException.
                    HandleException(task.Exception, true);
                }
            },
            TaskScheduler.FromCurrentSynchronizationContext());
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
