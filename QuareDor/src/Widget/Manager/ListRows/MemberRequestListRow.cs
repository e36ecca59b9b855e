/*
 * A list row for a pending member request, showing the account name and email with approve and
 * ignore buttons. A click raises OnApproved or OnIgnored with the row as sender. It then swaps the
 * button bar for the approved or ignored layout, so the row records the choice on screen.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using DalraNix.Widgets;
using DalraNix.Widgets.ListRows;

namespace QuareDor.Widget.Manager.ListRows
{
    public class MemberRequestListRow : RelativeLayout, IListRow
    {
        /// <summary>
        /// Looked up again on every SetContent. The approved and ignored fields also mark whether
        /// click handlers have already been attached.
        /// </summary>
        private LinearLayout _layoutConfirmation, _layoutApproved, _layoutIgnored;
        /// <summary>
        /// Raised before the layouts change, with empty args, so a subscriber must tell rows apart
        /// by the sender.
        /// </summary>
        public event System.EventHandler OnApproved;
        public event System.EventHandler OnIgnored;

        public MemberRequestListRow(Context context) : base(context)
        {
            Init();
        }

        internal void Init()
        {
            LayoutInflater.From(Context).Inflate(Resource.Layout.Rows_MemberEmailRequest, this);
        }

        public void SetContent(object content)
        {
            var connection = (MelveDor.Client.v1.Model.Connection)content;

            var txtView = FindViewById<TextView>(Resource.Id.txtFullName);
            // A null name part concatenates as empty, so a missing last name leaves a trailing
            // space.
            txtView.Text = connection.Account.FirstName + " " + connection.Account.LastName;
            txtView = FindViewById<TextView>(Resource.Id.txtEmail);
            txtView.Text = connection.Account.Email;


            _layoutConfirmation = FindViewById<LinearLayout>(Resource.Id.layoutConfirmations);
            _layoutConfirmation.Visibility = ViewStates.Visible;
            ImageView btnBottom = FindViewById<ImageView>(Resource.Id.btnApprove);
            btnBottom.SetImageResource(Resource.Drawable.ic_check);
            btnBottom.SetColorFilter(Resources.GetColor(Resource.Color.StarkColor_Accept));
            // The handler runs later, after the approved and ignored layouts have been looked up
            // below, so they are not null when it runs. Those layouts are still null only on the
            // first SetContent, so a row bound again keeps one handler on each button.
            if (_layoutApproved == null) btnBottom.Click += delegate
            {
                if (OnApproved != null)
                    OnApproved(this, System.EventArgs.Empty);

                _layoutConfirmation.Visibility = ViewStates.Gone;
                _layoutApproved.Visibility = ViewStates.Visible;
            };

            btnBottom = FindViewById<ImageView>(Resource.Id.btnIgnore);
            btnBottom.SetImageResource(Resource.Drawable.ic_clear);
            btnBottom.SetColorFilter(Resources.GetColor(Resource.Color.StarkColor_Cancel));
            if (_layoutIgnored == null) btnBottom.Click += delegate
            {
                if (OnIgnored != null)
                    OnIgnored(this, System.EventArgs.Empty);

                _layoutConfirmation.Visibility = ViewStates.Gone;
                _layoutIgnored.Visibility = ViewStates.Visible;
            };

            // Each bind resets the row to its undecided state, with confirmations shown and the
            // approved and ignored layouts hidden, so a reused row does not keep an earlier
            // choice.
            _layoutApproved = FindViewById<LinearLayout>(Resource.Id.layoutApprovedBy);
            _layoutApproved.Visibility = ViewStates.Gone;
            _layoutIgnored = FindViewById<LinearLayout>(Resource.Id.layoutIgnoredBy);
            _layoutIgnored.Visibility = ViewStates.Gone;
        }
    }
}
