/*
 * Drives an endless-looking ViewPager of weeks for picking a date. The middle page int.MaxValue /
 * 2 shows the week StartOfWeek gives for the start date with Monday, and page p shows that week
 * moved by p minus the middle in weeks. Tapping a date on a WeekView, while Enabled, stores it,
 * re-marks the selection and raises OnDateSelected. When scrolling settles, the Init handler moves
 * the selected date by seven days per page moved, records the page and raises OnWeekChanged.
 * FinishUpdate re-marks too, so only the current page shows a selected date.
 */
using Android.Content;
using Android.Views;
using AndroidX.ViewPager.Widget;
using TelraZo.Utils;
using QuareDor.Widget.Manager.Calendar;
using System;

namespace QuareDor.Widget.Manager.Adapters.Calendar
{
    public class WeekPagerAdapter : PagerAdapter
    {
        public delegate void WeekPagerEventHandler(object sender, DateEventArgs args);

        public event WeekPagerEventHandler OnWeekChanged;

        public event WeekPagerEventHandler OnDateSelected;

        int _currentPosition = 0;

        Context _context;
        ViewPager _pager;

        /// <summary>
        /// Holds the selected day, not a week start. It keeps its weekday when pages are swiped.
        /// </summary>
        DateTime _currentDate = DateTime.MinValue;

        /// <summary>
        /// Week on the middle page; every page's week is an offset from it.
        /// </summary>
        DateTime _initialWeek;

        /// <summary>
        /// Gates date taps only, not paging. It is written through the setter-only Enabled
        /// property.
        /// </summary>
        bool _enabled = true;

        public WeekPagerAdapter(Context context, DateTime startWeekDate, ViewPager pager)
        {
            _context = context;

            _pager = pager;

            // Passes Monday as the week start, while _currentDate keeps the exact day given.
            _initialWeek = startWeekDate.StartOfWeek(DayOfWeek.Monday);
            _currentDate = startWeekDate;
            Init();
        }

        public override void FinishUpdate(ViewGroup container)
        {
            base.FinishUpdate(container);

            RenderSelected();
        }

        void Init()
        {
            // Middle page, 1073741823, matching the offset base used in CreateView and
            // CurrentIndex.
            _currentPosition = int.MaxValue / 2;

            _pager.PageScrollStateChanged += (object sender, ViewPager.PageScrollStateChangedEventArgs e) =>
            {
                // Stop the pager from scrolling
                if (e.State == ViewPager.ScrollStateIdle)
                {
                    _pager.Enabled = false;
                    // Must run before _currentPosition is overwritten, because it uses the old
                    // page. Moving from 1073741823 to 1073741825 adds 14 days.
                    _currentDate = _currentDate.AddDays((_pager.CurrentItem - _currentPosition) * 7);
                    _currentPosition = _pager.CurrentItem;

                    WeekView weekView = _pager.FindViewWithTag(_currentPosition) as WeekView;
                    // The date is already shifted even when the view is not found and no event is
                    // raised.
                    if (weekView != null && OnWeekChanged != null)
                    {
                        OnWeekChanged(this, new DateEventArgs(_currentDate));
                    }

                    RenderSelected();
                }
            };
        }

        void RenderSelected()
        {
            foreach (View child in _pager.GetViewChildren())
            {
                // Unboxing relies on the int position tag from CreateView. The current page
                // receives the selected date and all others receive null to clear it.
                if (((int)child.Tag) == _currentPosition)
                {
                    (child as WeekView).SetSelectedDateForWeek(_currentDate);
                    continue;
                }
                else
                    (child as WeekView).SetSelectedDateForWeek(null);
            }
        }

        WeekView CreateView(int position)
        {
            WeekView weekView;

            // Negative for pages before the middle, so earlier weeks are reached with negative day
            // offsets.
            int difference = position - (int.MaxValue / 2);

            weekView = new WeekView(_context);
            weekView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // A difference of -2 shows the week starting 14 days before the initial week.
            weekView.SetWeek(_initialWeek.AddDays(difference * 7));
            weekView.Tag = position;
            // Each created view gets its own handler; a page that is destroyed and rebuilt gets a
            // new view and a new handler.
            weekView.OnDateSelected += (object sender, DateEventArgs args) =>
            {
                // When disabled, a tap is ignored entirely: no state change, no re-render and no
                // event.
                if (!_enabled)
                    return;

                _currentDate = args.Date;
                RenderSelected();

                if (OnDateSelected != null)
                {
                    OnDateSelected(this, args);
                }
            };
            return weekView;
        }

        public bool Enabled
        {
            set { _enabled = value; }
        }

        public int CurrentIndex
        {
            // Zero at the start page. It becomes 2 after paging two weeks forward and -1 after one
            // week back.
            get { return _currentPosition - (int.MaxValue / 2); }
        }

        public override int Count
        {
            // Large enough that paging never reaches either end in practice.
            get { return int.MaxValue; }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object objectValue)
        {
            // InstantiateItem returns the view itself as the page key, so identity comparison is
            // enough.
            return view == (View)objectValue;
        }

        public override Java.Lang.Object InstantiateItem(View container, int position)
        {
            WeekView weekView = CreateView(position);

            _pager.AddView(weekView);
            return weekView;
        }

        public override void DestroyItem(View container, int position, Java.Lang.Object objectValue)
        {
            // Looks the view up by its position tag rather than using objectValue. If none is
            // attached, nothing is removed.
            var weekView = _pager.FindViewWithTag(position) as WeekView;
            if (weekView != null)
            {
                _pager.RemoveView(weekView);
            }
        }
    }
}
