/*
 * List row for one Session showing its name, start time, duration, location and a booking count
 * line; a cancelled session swaps the count and the arrow for a cancelled label.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using TelraZo.UI;
using DalraNix;
using DalraNix.Widgets;
using DalraNix.Widgets.ListRows;

namespace QuareDor.Widget.Manager.ListRows
{
public class SessionListRow : RelativeLayout, IListRow
{
    public SessionListRow(Context context)
        : base(context)
    {
        Init();
    }

    internal void Init()
    {
        LayoutInflater.From(Context).Inflate(Resource.Layout.row_session, this);
    }

    public void SetContent(Object content)
    {
        // A cast, so content that is not a Session throws instead of being skipped.
        var session = (Session)content;

        var lbl = FindViewById<TextView>(Resource.Id.SessionNameText);
        lbl.Text = session.Name;
        lbl = FindViewById<TextView>(Resource.Id.SessionTimeText);
        lbl.Text = Strings.GetTimeString(session.Start);
        lbl = FindViewById<TextView>(Resource.Id.SessionDurationText);
        lbl.Text = Strings.GetDurationString(session.Duration);

        lbl = FindViewById<TextView>(Resource.Id.SessionLocationText);
        lbl.Text = session.LocationName;
        lbl = FindViewById<TextView>(Resource.Id.SessionAttendeesText);
        // Shows attendees over total spaces plus the waiting-list count, for example "8/12 spaces
        // booked (2 on waiting list)".
        lbl.Text = string.Format("{0}/{1} spaces booked ({2} on waiting list)", session.AttendeeCount, session.TotalSpacesAvailable, session.ReserveCount);
        // Each visibility is set for both states, so a row bound again after a cancelled session
        // shows the count and arrow once more.
        lbl.Visibility = session.IsCancelled ? ViewStates.Gone : ViewStates.Visible;
        lbl = FindViewById<TextView>(Resource.Id.SessionCancelledText);
        lbl.Text = "CLASS CANCELLED";
        lbl.Visibility = session.IsCancelled ? ViewStates.Visible : ViewStates.Gone;

        ArrowImage arrow = FindViewById<ArrowImage>(Resource.Id.RowArrow);
        arrow.Visibility = session.IsCancelled ? ViewStates.Gone : ViewStates.Visible;
    }
}


} //namespace
