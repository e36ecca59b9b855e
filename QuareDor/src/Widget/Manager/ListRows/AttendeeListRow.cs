/*
 * List row for one booking on an attendee list: SetContent takes an AttendeeItem, shows its index,
 * the booker's name and a standby marker, and wires the email and remove buttons. Each button
 * raises EmailClicked or RemoveClicked with the booking and index of the item bound at click time,
 * so a reused row reports its latest item.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets.ListRows;
using QuareDor;

namespace QuareDor.Widget.Manager.ListRows
{
public class AttendeeRowEventArgs : EventArgs
{
    public Booking Booking { get; private set; }
    public int RowIndex { get; private set; }

    public AttendeeRowEventArgs(Booking booking, int rowIndex)
    {
        Booking = booking;
        RowIndex = rowIndex;
    }
}

public class AttendeeListRow : RelativeLayout, IListRow
{
    /// <summary>
    /// Content object SetContent expects; any other type fails the cast there.
    /// </summary>
    public class AttendeeItem
    {
        public Booking Booking { get; set; }
        public int Index { get; set; }
    }
    private AttendeeItem _attendee;
    public event EventHandler<AttendeeRowEventArgs> RemoveClicked;
    public event EventHandler<AttendeeRowEventArgs> EmailClicked;

    public AttendeeListRow(Context context)
        : base(context)
    {
        Init();
    }

    internal void Init()
    {
        LayoutInflater.From(Context).Inflate(Resource.Layout.row_attend, this);
    }

    public void SetContent(Object content)
    {
        _attendee = (AttendeeItem)content;

        var lbl = FindViewById<TextView>(Resource.Id.RowIndex);
        // The index is shown as given, followed by a full stop, so index 3 reads "3.".
        lbl.Text = string.Format("{0}.", _attendee.Index);
        lbl = FindViewById<TextView>(Resource.Id.AttendNameText);
        // Standby bookings get "(r)" after the name; other bookings get an empty string, which
        // leaves a trailing space.
        lbl.Text = string.Format("{0} {1} {2}", _attendee.Booking.Account.FirstName, _attendee.Booking.Account.LastName, (_attendee.Booking.Status == BookingTypes.Standby) ? "(r)" : "");

        ImageView img = FindViewById<ImageView>(Resource.Id.EmailButton);
        img.SetImageResource(Resource.Drawable.email);
        img.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.ocean)));
        img.Visibility = ViewStates.Visible;
        // Detached first, so a row bound again keeps one handler of each.
        img.Click -= Email_Click;
        img.Click += Email_Click;

        img = FindViewById<ImageView>(Resource.Id.RemoveBookingButton);
        img.SetImageResource(Resource.Drawable.remove);
        img.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.goldfish_bg)));
        img.Visibility = ViewStates.Visible;
        img.Click -= Remove_Click;
        img.Click += Remove_Click;
    }

    private void Email_Click(object sender, EventArgs e)
    {
        EmailClicked?.Invoke(this, new AttendeeRowEventArgs(_attendee.Booking, _attendee.Index));
    }
    private void Remove_Click(object sender, EventArgs e)
    {
        RemoveClicked?.Invoke(this, new AttendeeRowEventArgs(_attendee.Booking, _attendee.Index));
    }
}
} //namespace
