/*
 * Swipeable strip of weeks backed by a WeekPagerAdapter built in DataBind. The adapter's
 * week-change and date-selection events both update the current date and rebuild the associated
 * month pager when the month differs. Both also re-raise the date from this pager. While disabled
 * the pager ignores touch, and the enabled flag is also pushed to the adapter.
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
    public class WeekViewPager : ViewPager
    {
        public event DateEventHandler OnDateSelected;

        private WeekPagerAdapter _adapter = null;
        /// <summary>
        /// When the pager is built from XML it keeps the construction time, since only the other
        /// constructor sets an initial date.
        /// </summary>
        private DateTime _currentDate = DateTime.Now;
        private MonthPagerLayout _associatedMonthPager = null;

        public WeekViewPager(Context context, DateTime initialDate) : base(context)
        {
            _currentDate = initialDate;
            Init();
        }

        public WeekViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        internal void Init()
        {
            SetClipToPadding(false);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Returning false while disabled keeps the pager from intercepting or handling drags,
            // so pages can't be swiped.
            return this.Enabled ? base.OnInterceptTouchEvent(ev) : false;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return this.Enabled ? base.OnTouchEvent(e) : false;
        }

        private void CreateAdapter(DateTime date)
        {
            _currentDate = date;
            _adapter = new Adapters.Calendar.WeekPagerAdapter(Context, _currentDate, this);

            // After a date has been selected from the adapter, change the date branch out
            _adapter.OnWeekChanged += (sender, args) =>
            {
                // Only the month number is compared: moving from a week in March to one in April
                // rebuilds the month pager at the new date. _associatedMonthPager must be set by
                // then.
                if (_currentDate.Month != args.Date.Month)
                {
                    _associatedMonthPager.UpdateDate(args.Date);
                }

                _currentDate = args.Date;
                if (OnDateSelected != null)
                {
                    OnDateSelected(this, args);
                }
            };

            _adapter.OnDateSelected += (sender, args) =>
            {
                if (_currentDate.Month != args.Date.Month)
                {
                    _associatedMonthPager.UpdateDate(args.Date);
                }

                _currentDate = args.Date;
                if (OnDateSelected != null)
                {
                    OnDateSelected(this, args);
                }
            };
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

                // Push the enabled flag to the adapter
                if (_adapter != null)
                {
                    _adapter.Enabled = value;
                }
            }
        }

        public void DataBind()
        {
            CreateAdapter(_currentDate);
            this.Adapter = _adapter;
            // 1073741823 (int.MaxValue / 2) is far from both ends of the int range, which leaves
            // room to swipe either way from the start; passing false jumps there without
            // animation.
            SetCurrentItem(int.MaxValue / 2, false);
        }

        public void SetAssociatedMonthPager(MonthPagerLayout pager)
        {
            _associatedMonthPager = pager;
        }
    }
}
