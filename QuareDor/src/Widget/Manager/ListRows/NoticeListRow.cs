/*
 * List row for one Notification, showing when it was sent, as date and time joined by a comma, and
 * its message text. Content of any other type, or null, leaves the labels as they were.
 */
using System;
using MelveDor.Client.v1.Model;
using TelraZo.UI;
using DalraNix;
using DalraNix.Widgets.ListRows;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace QuareDor.Widget.Manager.ListRows
{
public class NoticeListRow : RelativeLayout, IListRow
{
    public NoticeListRow(Context context)
        : base(context)
    {
        Init();
    }

    internal void Init()
    {
        LayoutInflater.From(Context).Inflate(Resource.Layout.row_notice, this);
    }

    public void SetContent(Object content)
    {
        // Uses as rather than a cast, so content of the wrong type is ignored instead of throwing.
        var notice = content as Notification;

        if (notice != null)
        {
            var lbl = FindViewById<TextView>(Resource.Id.NoticeTimeText);
            lbl.Text = Strings.GetDateString(notice.SentOn, false) + ", " + Strings.GetTimeString(notice.SentOn);
            lbl = FindViewById<TextView>(Resource.Id.NoticeMessageText);
            lbl.Text = notice.Message;


        }
    }
}
} //namespace
