/*
 * Hosts a month pager that is discarded and rebuilt whenever the shown date changes, and re-raises
 * that pager's date selections as its own. Two pieces of state carry across rebuilds: the
 * associated week pager and the enabled flag are handed to each new pager. CreatePager also
 * re-subscribes the forwarding handler, so listeners on this layout keep receiving events.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using QuareDor.Widget.Manager.Adapters.Calendar;
using System;

namespace QuareDor.Widget.Manager.Calendar
{
    public class MonthPagerLayout : LinearLayout
    {
        public event DateEventHandler OnDateSelected;

        private MonthViewPager _monthPager;
        private WeekPagerLayout _associatedPager;
        public MonthPagerLayout(Context context) : base(context)
        {
            Init();
        }

        public MonthPagerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        internal void Init()
        {
            // Starts at the current date; no week pager is associated yet, so the pager receives
            // null.
            CreatePager(DateTime.Now);
            this.AddView(_monthPager);
            _monthPager.DataBind();
        }

        public void UpdateDate(DateTime date)
        {
            // Removing all children drops the old pager, so only the newest one is shown.
            RemoveAllViews();
            CreatePager(date);
            this.AddView(_monthPager);
            _monthPager.DataBind();
            // The new pager takes this layout's enabled state.
            _monthPager.Enabled = Enabled;
        }

        private void CreatePager(DateTime date)
        {
            _monthPager = new MonthViewPager(Context, date);
            _monthPager.SetAssociatedWeekPager(_associatedPager);
            _monthPager.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            // On date selected, instantly push the event
            _monthPager.OnDateSelected += (sender, args) =>
            {
                if (OnDateSelected != null)
                {
                    OnDateSelected(this, args);
                }
            };
        }

        public void SetAssociatedWeekPager(WeekPagerLayout pager)
        {
            // Set the associated pager for the dynamic month pager and this static month pager
            if (_associatedPager == null)
            {
                _monthPager.SetAssociatedWeekPager(pager);
            }
            _associatedPager = pager;
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;

                // Also push enabled to the pager's
                if (_monthPager != null)
                {
                    _monthPager.Enabled = value;
                }
            }
        }
    }
}
