/*
 * Hosts the manager's main screen: a DrawerLayout with a four-entry menu and a container holding
 * one of three fragments at a time. The three fragments are created once in OnCreate. ShowFragment
 * removes the current one and adds the chosen one in a single transaction, with fragmentCurrent as
 * the only record of what is shown. The same file defines the manager base classes. Fragments
 * route SetTitle to this host when hosted here. Screens share toolbar setup, home-button handling,
 * Back behaviour and sign-out; a successful sign-out relaunches SyncController as a fresh task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using DalraNix.Widgets.Adapters;
using QuareDor.Controllers.Customer;
using QuareDor.Controllers.Manager.AccountManagement;
using QuareDor.Controllers.Manager.ClassManagement;
using QuareDor.Controllers.Manager.Settings;
using QuareDor.Controllers.Shared;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace QuareDor.Controllers.Manager
{
    /// <summary>
    /// Drawer-based host screen for managers, the mirror of CustomerHostController: the calendar,
    /// people and settings fragments swap into fragmentContainer.
    /// </summary>
    [Activity(Label = "BookFit", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ManagerHostController : _BaseManagerController
    {
        /// <summary>
        /// Launch-extra key. When its string value equals FRAGMENT_SETTINGS the host opens on
        /// settings; otherwise it opens on the calendar.
        /// </summary>
        public const string OPEN_ACTIVITY_KEY = "QuareDor.Controllers.Manager.ManagerHostController.LaunchFragment";
        public const string FRAGMENT_SETTINGS = "QuareDor.Controllers.Manager.ManagerHostController.Settings";

        private MyActionBarDrawerToggle drawerToggle;
        private DrawerLayout layoutMenuDrawer;
        private ListView listMenu;

        Fragment fragmentCurrent = null;
        CalendarFragmentController fragmentCalendar = null;
        AccountListFragmentController fragmentPeople = null;
        SettingsFragmentController fragmentSettings = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.screen_main);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            layoutMenuDrawer = FindViewById<DrawerLayout>(Resource.Id.layoutMenuDrawer);
            listMenu = FindViewById<ListView>(Resource.Id.listMenu);
            listMenu.Tag = 0;

            // Dictionary order decides the list positions that LeftDrawer_ItemClick switches on.
            var menuItems = new Dictionary<string, int>()
            {
                { "Calendar", Resource.Drawable.ic_calendar },
                { "People", Resource.Drawable.ic_member },
                { "Settings", Resource.Mipmap.icon_nav_settings },
                { "Sign out", Resource.Mipmap.icon_nav_exit }
            };
            listMenu.Adapter = new MenuAdapter(this, menuItems);

            // Links the drawer to the toolbar's home button; the two string resources describe the
            // open and closed states.
            drawerToggle = new MyActionBarDrawerToggle(this, layoutMenuDrawer, Resource.String.openDrawer, Resource.String.closeDrawer);
            listMenu.ItemClick += LeftDrawer_ItemClick;
            layoutMenuDrawer.SetDrawerListener(drawerToggle);

            // The same instances are re-added on every switch, so their fields persist while their
            // views are rebuilt after each removal.
            fragmentCalendar = new CalendarFragmentController();
            fragmentPeople = new AccountListFragmentController();
            fragmentSettings = new SettingsFragmentController();

            // GetStringExtra returns null when the extra is absent, which selects the calendar.
            ShowFragment(Intent.GetStringExtra(OPEN_ACTIVITY_KEY) == FRAGMENT_SETTINGS ? (Fragment)fragmentSettings : fragmentCalendar);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.icon_toolbar_menu);
            // SyncState runs after the toolbar is set as the action bar, so the indicator matches
            // the drawer's current state.
            drawerToggle.SyncState();
        }

        private void ShowFragment(Fragment fragment)
        {
            // Choosing the fragment already shown only closes the drawer. Adding an already-added
            // fragment again would throw.
            if (fragment == fragmentCurrent)
            {
                layoutMenuDrawer.CloseDrawers();
                return;
            }
            var t = SupportFragmentManager.BeginTransaction();
            if (fragmentCurrent != null)
            {
                t.Remove(fragmentCurrent);
            }
            // Every fragment goes into the same container under the tag "currentFragment".
            t.Add(Resource.Id.fragmentContainer, fragment, "currentFragment");
            t.Commit();

            fragmentCurrent = fragment;
            layoutMenuDrawer.CloseDrawers();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The host takes Home before the base class sees it, so Home toggles the drawer
            // instead of reaching OnHomePressed, which would finish the screen.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                drawerToggle.OnOptionsItemSelected(item);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void LeftDrawer_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Positions 0 to 3 follow the menu entries: calendar, people, settings, sign out. Any
            // other position is ignored.
            switch (e.Position)
            {
                case 0:
                    ShowFragment(fragmentCalendar);
                    break;
                case 1:
                    ShowFragment(fragmentPeople);
                    break;
                case 2:
                    ShowFragment(fragmentSettings);
                    break;
                case 3:
                    SignOut();
                    break;
            }
        }
    }

    /// <summary>
    /// Base for manager fragments; it chooses where a title goes depending on the activity hosting
    /// the fragment.
    /// </summary>
    public abstract class _BaseManagerFragment : _SharedFragmentController
    {
        /// <summary>
        /// Fragments hosted in ManagerHostController set the title on the host's toolbar.
        /// </summary>
        protected override void SetTitle(string title)
        {
            if (BaseActivity is ManagerHostController)
            {
                (BaseActivity as ManagerHostController).SetTitle(title);
                return;
            }
            // Fragments hosted by any other activity use the shared base behaviour.
            base.SetTitle(title);
        }
    }

    /// <summary>
    /// Base for manager activities, including the host, holding toolbar, navigation and sign-out
    /// behaviour they share.
    /// </summary>
    public abstract class _BaseManagerController : _SharedBaseController
    {
        /// <summary>
        /// The host screen swallows Back; every other manager screen closes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!(this is ManagerHostController))
            {
                Finish();
            }
        }

        protected override void SetToolbar(bool homeEnabled = true, bool homeDisplayed = true)
        {
            base.SetToolbar(homeEnabled, homeDisplayed);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            // Layouts without a toolbar id skip this. homeEnabled controls
            // SetDisplayHomeAsUpEnabled and homeDisplayed controls SetHomeButtonEnabled.
            if (toolbar != null)
            {
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(homeEnabled);
                SupportActionBar.SetHomeButtonEnabled(homeDisplayed);
            }
        }

        /// <summary>
        /// The toolbar's home button; closes the screen unless a screen does more first.
        /// </summary>
        public virtual void OnHomePressed()
        {
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Returning true marks Home as handled, so no further handling of that item runs.
                OnHomePressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Sign-out shows the spinner and continues on the UI context, which must be captured on
        /// the UI thread. On success with a true result, it relaunches SyncController with
        /// ClearTask and NewTask, dropping every screen behind it. A false result only hides the
        /// spinner and leaves the member on the current screen. A failure is handed to
        /// HandleException with its second argument set to true.
        /// </summary>
        protected void SignOut()
        {
            ShowLoading();
            DortebexApp.Manager.Accounts.Logout().ContinueWith(r =>
            {
                HideLoading();
                if (r.Exception == null)
                {
                    if (r.Result)
                        LaunchActivity(typeof(SyncController), ActivityFlags.ClearTask | ActivityFlags.NewTask);
                }
                else
                {
                    HandleException(r.Exception, true);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
