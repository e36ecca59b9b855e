/*
 * Wraps the AppCompat drawer toggle so the action bar's drawer indicator follows open, close and
 * slide events only from a drawer view whose Tag reads 0; for any other tag, those events are
 * dropped.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.DrawerLayout.Widget;

namespace DalraNix.Widgets.SupportActionBar
{
    public class MenuActionBarDrawerToggle : ActionBarDrawerToggle
    {
        private AppCompatActivity mHostActivity;
        private int mOpenedResource;
        private int mClosedResource;
        public MenuActionBarDrawerToggle(AppCompatActivity host, DrawerLayout drawerLayout, int openedResource, int closedResource)
                : base(host, drawerLayout, openedResource, closedResource)
        {
            mHostActivity = host;
            mOpenedResource = openedResource;
            mClosedResource = closedResource;
        }
        public override void OnDrawerOpened(View drawerView)
        {
            // The Tag is cast straight to int, so every drawer view this toggle listens to must
            // carry an integer tag before events arrive.
            var state = (int)drawerView.Tag;
            if (state == 0)
            {
                base.OnDrawerOpened(drawerView);
            }
        }
        public override void OnDrawerClosed(View drawerView)
        {
            var state = (int)drawerView.Tag;
            if (state == 0)
            {
                base.OnDrawerClosed(drawerView);
            }
        }
        public override void OnDrawerSlide(View drawerView, float slideOffset)
        {
            // Slide events pass the same filter, so the indicator animation is skipped for the
            // whole drag, not only at its end.
            var state = (int)drawerView.Tag;
            if (state == 0)
            {
                base.OnDrawerSlide(drawerView, slideOffset);
            }
        }
    }
}
