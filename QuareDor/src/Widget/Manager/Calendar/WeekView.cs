/*
 * Draws one week as a horizontal row of seven equally weighted day cells and reports taps as
 * dates. SetWeek must run first: it rebuilds both the cells and the list of dates they stand for.
 * The click handlers and SetSelectedDateForWeek rely on child i matching _week[i].
 */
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
using System.Collections.Generic;

namespace QuareDor.Widget.Manager.Calendar
{
    /// <summary>
    /// Signature shared by the calendar views and pagers for date-selection events.
    /// </summary>
    public delegate void DateEventHandler(object sender, DateEventArgs args);

    public class WeekView : LinearLayout
    {
        public event DateEventHandler OnDateSelected;

        private DateTime _startOfWeek;
        private IList<DateTime> _week;
        public WeekView(Context context) : base(context)
        {
            Init();
        }

        public WeekView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        internal void Init()
        {
            Orientation = Orientation.Horizontal;
            // These parameters describe this view inside a parent LinearLayout, with weight 7
            // there.
            LayoutParameters = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 7) { };
        }

        public void SetWeek(DateTime startOfWeek)
        {
            RemoveAllViews();
            _week = new List<DateTime>();
            for (int i = 0; i < 7; i++)
            {
                _week.Add(startOfWeek.AddDays(i));
                TextView tv = new TextView(Context);
                // Shows the day abbreviation above the two-digit day number. With all caps on, a
                // Monday the 5th reads "MON" over "05" under an English culture.
                tv.SetText(string.Format("{0:ddd}\n{0:dd}", startOfWeek.AddDays(i)), TextView.BufferType.Normal);
                tv.SetAllCaps(true);
                tv.LayoutParameters = new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent, 1);
                tv.Gravity = GravityFlags.Center;
                tv.SetTextColor(new Color(0, 0, 0));
                // A C# for-loop variable is shared across iterations, so a handler capturing i
                // would see 7 for every cell. The index is stored in Tag instead and read back on
                // click to find the cell's date in _week.
                tv.Tag = i;
                tv.TextAlignment = TextAlignment.Center;
                tv.SetTextColor(Resources.GetColor(Resource.Color.white));
                tv.SetBackgroundColor(Resources.GetColor(Resource.Color.red3));
                tv.Click += (sender, e) =>
                {
                    if (OnDateSelected != null)
                    {
                        int index = (int)((TextView)sender).Tag;
                        OnDateSelected(this, new DateEventArgs(_week[index]));
                    }
                };
                this.AddView(tv);
            }

            _startOfWeek = startOfWeek;
        }

        public void SetSelectedDateForWeek(DateTime? date)
        {
            TextView tv;
            // Requires SetWeek to have run. Only the date part is compared, so times of day are
            // ignored, and a null date or one outside the week resets every cell to the unselected
            // colors.
            for (int i = 0; i < _week.Count; i++)
            {
                tv = this.GetChildAt(i) as TextView;

                if (date.HasValue && _week[i].Date == date.Value.Date)
                {
                    tv.SetTextColor(Resources.GetColor(Resource.Color.white3Element));
                    tv.SetBackgroundResource(Resource.Drawable.rounded_button_selected);
                }
                else
                {
                    tv.SetTextColor(Resources.GetColor(Resource.Color.white));
                    tv.SetBackgroundColor(Resources.GetColor(Resource.Color.red3));
                }
            }
        }

        public IList<DateTime> Week { get { return _week; } }
    }
}
