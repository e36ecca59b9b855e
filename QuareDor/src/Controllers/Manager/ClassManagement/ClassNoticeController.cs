/*
 * Shows the notices already sent for one class session and sends new ones to its attendees. SetUI
 * hides both the list and the empty-state message, then LoadNotices fetches the session's
 * messages. PopulateNotices shows either the list or the empty message, depending on whether
 * _notices has any entries. Sending checks for non-blank text, posts it through the notifications
 * service and puts the returned notice at the top of the in-memory _notices list. The list is then
 * redrawn without fetching again from the server.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Android.Content.PM;

using TelraZo.Services;

using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;
using DalraNix.Widgets;

using Plugin.CurrentActivity;

namespace QuareDor.Controllers.Manager.ClassManagement
{
    [Activity(Label = "Account Settings", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class ClassNoticeController : _BaseManagerController
    {
        public ClassNoticeController() : base()
        {
            // The list starts empty so that PopulateNotices and Insert have a list to work on
            // before the first load replaces it.
            _notices = new List<Notification>();
        }

        private EditText _textMessage;
        private Session _session;
        private IList<Notification> _notices;

        /// <summary>
        /// Unlike the other screens' keys, this is a static field rather than a const, and callers
        /// must store the session under this exact value.
        /// </summary>
        public static string KEY_SESSION = "DortebexManagerAndroid.Controllers.ClassManagement.ClassNoticeController.Session";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ClassNotices);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);

            // With no extras, _session stays null, but LoadNotices reads _session.Id, so this
            // screen needs a session passed in.
            if (extras != null)
            {
                _session = extras.GetDataObject<Session>(KEY_SESSION);
            }
        }

        protected override void SetUI()
        {
            base.SetUI();

            this.SetTitle("Class Notices");

            var layoutNoticesMessage = this.FindLinearLayout(Resource.Id.layoutNoticesMessage);
            // Both the list and the empty-state message stay hidden until the load finishes, so
            // neither one shows a wrong state while loading.
            layoutNoticesMessage.Visibility = ViewStates.Gone;

            var listNotices = this.FindListView(Resource.Id.listNotices);
            listNotices.Visibility = ViewStates.Gone;

            _textMessage = this.FindEditText(Resource.Id.textMessage);

            var buttonSend = this.FindButton(Resource.Id.buttonSend);
            buttonSend.Click += SendMessage_Click;

            this.LoadNotices();
        }

        private void LoadNotices()
        {
            this.ShowLoading();
            // The continuation runs on the UI thread so that it can update views. The service
            // result replaces the whole list.
            this.DortebexApplication.Manager.Sessions.GetMessages(_session.Id).ContinueWith((a) => {
                this.HideLoading();
                if (a.Exception == null)
                {
                    _notices = a.Result;
                    this.PopulateNotices();
                }
                else
                {
                    HandleException(a.Exception, true);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void SendNotice()
        {
            this.ShowLoading("Sending notice...");
            this.DortebexApplication.Manager.Notifications.SendClassNotice(_textMessage.Text, _session.Id).ContinueWith((a) => {
                this.HideLoading();

                if (a.Exception == null)
                {
                    // The text box is cleared only after a successful send, so text from a failed
                    // attempt stays in place for a retry.
                    _textMessage.Text = string.Empty;
                    this.ShowAlert("Notice sent", "The notice has been sent to all attendees", null);

                    // The new notice goes to index 0, so it appears first without a reload.
                    _notices.Insert(0, a.Result);
                    this.PopulateNotices();
                }
                else
                {
                    HandleException(a.Exception, true);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void PopulateNotices()
        {
            var layoutNoticesMessage = this.FindLinearLayout(Resource.Id.layoutNoticesMessage);
            var listNotices = this.FindListView(Resource.Id.listNotices);

            // For example, an empty result hides the list, drops its adapter and shows the "no
            // notices" layout.
            if (_notices.Count() > 0)
            {
                listNotices.Visibility = ViewStates.Visible;
                // The adapter gets a snapshot array, so any later change to _notices needs another
                // PopulateNotices call to appear.
                listNotices.Adapter = new Widget.Manager.Adapters.NoticesAdapter(this, _notices.ToArray());
                layoutNoticesMessage.Visibility = ViewStates.Gone;
            }
            else
            {
                listNotices.Visibility = ViewStates.Gone;
                listNotices.Adapter = null;
                layoutNoticesMessage.Visibility = ViewStates.Visible;
            }
        }

        private bool Validate()
        {
            bool valid = true;

            // Whitespace-only text is rejected here, but SendNotice sends the text untrimmed.
            if (string.IsNullOrWhiteSpace(_textMessage.Text))
            {
                valid = false;
                this.ShowAlert("Error", "Please enter a message to send to the class attendees.");
            }

            return valid;
        }

        private void SendMessage_Click(object sender, EventArgs e)
        {
            // The keyboard is hidden first so that it does not cover the alert or the loading
            // indicator.
            this.HideKeyboard();
            if (this.Validate())
            {
                this.SendNotice();
            }
        }
    }
}
