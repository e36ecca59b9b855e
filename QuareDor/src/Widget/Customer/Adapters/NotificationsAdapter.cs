/*
 * Renders a list of notifications, choosing a row class for each one from its Type. The
 * constructor wraps each notification in a row item in input order, with no headers. GetView
 * compares the Type against the NotificationTypes constants and falls back to
 * DefaultNotificationRow for any other value, then passes the whole notification to the chosen
 * row.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets.Adapters;
using DalraNix.Widgets.ListRows;
using QuareDor.Widget.Customer.ListRows;
using QuareDor.Widget.Customer.ListRows.Notifications;

namespace QuareDor.Widget.Customer.Adapters
{
    public class NotificationsAdapter : _BaseAdapter<Notification>
    {
        Activity _context;

        public NotificationsAdapter(Activity context, Notification[] items) : base()
        {
            _context = context;

            // One row item per notification, in the same order as the input array.
            _items = new List<ListRowItem<Notification>>();
            foreach (var item in items)
            {
                _items.Add(new ListRowItem<Notification>(item));
            }
        }

        /// <summary>
        /// The id is just the position, not an id of the notification.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Notification this[int position]
        {
            get
            {
                return _items[position].RowData;
            }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Set by one of the branches below; a type none of them handles gets the default row.
            IListRow view = null;

            var item = _items[position].RowData;

            // The types are checked in order and the first match decides the row class; a new row
            // is created on each call, and convertView is not reused.
            if (item.Type == NotificationTypes.NewConnectionMade)
            {
                view = new NotificationNewConnectionRow(_context);
            }
            else if (item.Type == NotificationTypes.Message)
            {
				view = new NotificationMessageRow(_context);
            }
            else if (item.Type == NotificationTypes.SessionCancelled)
            {
                view = new NotificationSessionCancelledRow(_context);
            }
            else if (item.Type == NotificationTypes.SessionUpdated)
            {
				view = new NotificationSessionUpdatedRow(_context);
			}
            else if (item.Type == NotificationTypes.SessionSpacesAvailable)
            {
				view = new SessionSpacesAvailableRow(_context);
            }
            else
            {
                // Any type not listed above, including values added to NotificationTypes later, is
                // shown with the default row.
                view = new DefaultNotificationRow(_context);
            }

            if (view != null)
            {
                // Each row class gets the whole Notification and reads only the fields it
                // displays.
                view.SetContent(item);
            }

            // The cast requires each row class to be an Android View as well as an IListRow.
            return (View)view;
        }
    }
}
