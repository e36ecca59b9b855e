/*
 * Month calendar paging: MonthView shows one month as a full-size text label, MonthViewPager pages
 * months through a MonthPagerAdapter, and WeekPagerLayout hosts a WeekViewPager that is rebuilt
 * for whichever month is chosen. When the adapter reports a month change, MonthViewPager moves the
 * date to the first of that month, has its associated WeekPagerLayout rebuild for that date, then
 * raises its own OnDateSelected. SetAssociatedWeekPager has to be called before the first month
 * change, because that handler uses the layout directly. WeekPagerLayout forwards each week
 * pager's selections as its own OnDateSelected and passes its enabled state down to the pager.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using QuareDor.Widget.Manager.Adapters.Calendar;

namespace QuareDor.Widget.Manager.Calendar
{
public class MonthView : TextView
{
    private DateTime _monthDate;

    public MonthView(Context context) : base(context)
    {
        Init();
    }
    public MonthView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Init();
    }

    internal void Init()
    {
        LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
    }

    public void SetMonth(DateTime date)
    {
        _monthDate = date;
        SetText(string.Format("{0:MMMMM yyyy}", _monthDate), BufferType.Normal);
    }

    public DateTime MonthDate
    {
        get
        {
            return _monthDate;
        }
    }
}

public class MonthViewPager : ViewPager
{
    private MonthPagerAdapter _adapter;
    private WeekPagerLayout _weekPager;

    /// <summary>
    /// The date constructor replaces this with initialDate, while the attribute constructor keeps
    /// the current time; DataBind passes it to the adapter as the starting month.
    /// </summary>
    private DateTime _currentDate = DateTime.Now;

    public event DateEventHandler OnDateSelected;

    public MonthViewPager(Context context, DateTime initialDate) : base(context)
    {
        _currentDate = initialDate;
        Init();
    }
    public MonthViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Init();
    }

    internal void Init()
    {
        // With clipping off, content inside the padding set in OnDraw is still drawn, so pages
        // beside the current one can show in the side thirds.
        SetClipToPadding(false);
    }

    protected override void OnDraw(Android.Graphics.Canvas canvas)
    {
        base.OnDraw(canvas);
        // One third of the width on each side leaves the middle third for the current page; a
        // width of 900 gives 300 on each side and a page 300 wide.
        int left = MeasuredWidth / 3;
        SetPadding(left, 0, left, 0);
    }

    public override bool OnInterceptTouchEvent(Android.Views.MotionEvent ev)
    {
        return (Enabled) ? base.OnInterceptTouchEvent(ev) : false;
    }

    public override bool OnTouchEvent(Android.Views.MotionEvent e)
    {
        return (Enabled) ? base.OnTouchEvent(e) : false;
    }

    /// <summary>
    /// Each call builds a new adapter and handler, so calling it again returns the pager to its
    /// starting item with the last stored month.
    /// </summary>
    public void DataBind()
    {
        _adapter = new MonthPagerAdapter(Context, _currentDate, this);
        _adapter.OnMonthChanged += (sender, args) =>
        {
            // Only year and month are kept, so a change to any day of a month is reported as the
            // first of that month.
            _currentDate = new DateTime(args.Date.Year, args.Date.Month, 1);
            _weekPager.UpdateDate(_currentDate);
            if (OnDateSelected != null)
            {
                OnDateSelected(this, new QuareDor.Widget.Manager.Adapters.Calendar.DateEventArgs(_currentDate));
            }
        };
        Adapter = _adapter;
        // Starts at the middle of the int range, 1073741823, leaving as much room to page back as
        // forward.
        SetCurrentItem(Int32.MaxValue / 2, false);
    }

    public void SetAssociatedWeekPager(WeekPagerLayout pager)
    {
        _weekPager = pager;
    }
}


public class WeekPagerLayout : LinearLayout
{
    private WeekViewPager _weekPager;
    private MonthPagerLayout _associatedPager;

    public event DateEventHandler OnDateSelected;

    public WeekPagerLayout(Context context) : base(context)
    {
        Init();
    }
    public WeekPagerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Init();
    }

    internal void Init()
    {
        // The first pager is built for today's date, before any month pager is associated.
        CreatePager(DateTime.Today);
        AddView(_weekPager);
        _weekPager.DataBind();
    }

    public void UpdateDate(DateTime date)
    {
        // The pager is replaced rather than updated, and its forwarding handler goes with it;
        // CreatePager gives the new one the stored month pager and a fresh handler.
        RemoveAllViews();
        CreatePager(date);
        AddView(_weekPager);
        _weekPager.DataBind();
        // The new pager, and its adapter made by DataBind, take this layout's enabled state.
        _weekPager.Enabled = Enabled;
    }

    private void CreatePager(DateTime date)
    {
        _weekPager = new WeekViewPager(Context, date);
        _weekPager.SetAssociatedMonthPager(_associatedPager);
        _weekPager.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        _weekPager.OnDateSelected += (sender, args) =>
        {
            if (OnDateSelected != null)
            {
                OnDateSelected(this, args);
            }
        };
    }

    public void SetAssociatedMonthPager(MonthPagerLayout pager)
    {
        // Only the first association reaches the live pager; later ones are only stored and reach
        // the next pager that UpdateDate builds.
        if (_associatedPager == null)
        {
            _weekPager.SetAssociatedMonthPager(pager);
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
            if (_weekPager != null)
                _weekPager.Enabled = value;
        }
    }

}
}
