/*
 * Drives a ViewPager of month labels that appears endless. Count is int.MaxValue, and page
 * int.MaxValue / 2 stands for the starting month, so page p shows that month moved by p minus the
 * middle. InstantiateItem adds a position-tagged MonthView to the pager, and DestroyItem finds it
 * by tag and removes it. When scrolling settles, the Init handler records the page and raises
 * OnMonthChanged. RenderSelected, run then and on each FinishUpdate, colors the current label
 * lighter and the others darker.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidX.ViewPager.Widget;
using TelraZo.Utils;
using QuareDor.Widget.Manager.Calendar;
using System;

namespace QuareDor.Widget.Manager.Adapters.Calendar
{
    public class MonthPagerAdapter : PagerAdapter
    {
        public delegate void MonthPagerEventHandler(object sender, DateEventArgs args);

        public event MonthPagerEventHandler OnMonthChanged;
        public event MonthPagerEventHandler OnMonthSelected;

        /// <summary>
        /// Page index treated as current. It starts at the middle page and is updated only when
        /// scrolling becomes idle.
        /// </summary>
        int _currentPosition = 0;

        Context _context;
        ViewPager _pager;

        DateTime _currentDate;
        /// <summary>
        /// Month shown on the middle page; every page's month is an offset from it.
        /// </summary>
        DateTime _initialMonth;

        public MonthPagerAdapter(Context context, DateTime startMonthDate, ViewPager pager)
        {
            _context = context;
            _pager = pager;

            _currentDate = startMonthDate;
            _initialMonth = startMonthDate;
            Init();
        }

        public override void FinishUpdate(ViewGroup container)
        {
            base.FinishUpdate(container);

            // Recolors after the pager adds or removes pages, so newly created labels get the
            // right shade.
            RenderSelected();
        }

        void Init()
        {
            // int.MaxValue / 2 is 1073741823, which leaves about a billion months reachable in
            // each direction.
            _currentPosition = int.MaxValue / 2;

            _pager.PageScrollStateChanged += (object sender, ViewPager.PageScrollStateChangedEventArgs e) =>
            {
                // Stop the pager from scrolling
                if (e.State == ViewPager.ScrollStateIdle)
                {
                    _pager.Enabled = false;
                    // Read from the pager once scrolling is idle, so it is the page the user
                    // landed on.
                    _currentPosition = _pager.CurrentItem;
                    // Finds the page by the boxed position set as Tag in CreateView. Null if that
                    // page is not attached, in which case no event is raised.
                    MonthView monthView = _pager.FindViewWithTag(_currentPosition) as MonthView;
                    if (monthView != null && OnMonthChanged != null)
                    {
                        OnMonthChanged(this, new DateEventArgs(monthView.MonthDate));
                    }

                    RenderSelected();
                }
            };
        }

        void RenderSelected()
        {
            foreach (View child in _pager.GetViewChildren())
            {
                // Unboxing relies on every pager child carrying the int position tag that
                // CreateView sets.
                if (((int)child.Tag) == _currentPosition)
                {
                    (child as MonthView).SetTextColor(_context.Resources.GetColor(Resource.Color.dark_steel_light));
                    continue;
                }
                else
                    (child as MonthView).SetTextColor(_context.Resources.GetColor(Resource.Color.dark_steel));
            }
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
            MonthView monthView = CreateView(container, position);

            _pager.AddView(monthView);
            return monthView;
        }

        MonthView CreateView(View container, int position)
        {
            MonthView view;

            // Each label is half the container's measured width, e.g. 1080 px gives 540.
            int columnWidth = container.MeasuredWidth / 2;

            // At position 1073741826, difference is 3 and the label shows the initial month plus
            // three months; one page before the middle gives the previous month.
            int difference = position - (int.MaxValue / 2);
            DateTime monthDate = _initialMonth.AddMonths(difference);

            view = new MonthView(_context);
            view.SetMonth(monthDate);

            view.LayoutParameters = new ViewGroup.LayoutParams(columnWidth, ViewGroup.LayoutParams.WrapContent);
            view.SetTextColor(new Color(0, 0, 0));
            view.Tag = position;
            view.TextAlignment = TextAlignment.Center;

            view.Gravity = GravityFlags.Center;

            // Every new label starts in the darker shade; RenderSelected then lightens the current
            // page's label.
            view.SetTextColor(_context.Resources.GetColor(Resource.Color.dark_steel));

            return view;
        }
        public override void DestroyItem(View container, int position, Java.Lang.Object objectValue)
        {
            // Looks the view up by its position tag rather than using objectValue. If none is
            // attached, nothing is removed.
            MonthView monthView = _pager.FindViewWithTag(position) as MonthView;
            if (monthView != null)
            {
                _pager.RemoveView(monthView);
            }
        }
    }
}
