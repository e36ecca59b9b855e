/*
 * Lists every message for one session, whose id arrives in the intent extras. OnCreate calls
 * LoadMessages, which fetches the messages asynchronously. Back on the UI thread, it either binds
 * them to a list through MessagesAdapter or switches to the empty state. SetUI first hides both
 * the loading container and the list, leaving one render method to decide what shows.
 */
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Widget;
using TelraZo.UI;
using MelveDor.Api.Constants;
using System.Threading.Tasks;
using System.Linq;
using MelveDor.Client.v1.Model;
using Java.Lang;
using System;
using QuareDor.Widget.Customer.Adapters;
using Android.Views;
using System.Collections.Generic;
using TelraZo.Services;
using DalraNix.Extensions;
using Notification = MelveDor.Client.v1.Model.Notification;

namespace QuareDor.Controllers.Customer.Classes
{
    [Activity(Label = "Messages", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ClassMessagesController : _BaseCustomerController
    {
        /// <summary>
        /// Extras key that ClassDetailController uses when it opens this screen from the message
        /// preview.
        /// </summary>
        public const string SESSION_ID_KEY = "ClassMessagesController_SessionID";

        #region Properties

        private string _sessionID;

        #endregion

        #region Constructor

        public ClassMessagesController()
        {
            // Starts empty so that, with no extras, the whitespace check in LoadMessages takes the
            // no-results path.
            _sessionID = System.String.Empty;
        }

        #endregion

        #region Lifecycle

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.customer_classes_messages);

            //Load our data
            this.LoadMessages();
        }

        /// <summary>
        /// Set the UI (optional), subscribe to events etc
        /// </summary>
        protected override void SetUI()
        {
            //Title
            this.SetTitle("Messages");

            //Reset
            var loadingContainer = this.FindLinearLayout(Resource.Id.Messages_Layout_Loading);
            loadingContainer.Visibility = ViewStates.Gone;

            var resultsListView = this.FindListView(Resource.Id.Messages_ListView_Messages);
            resultsListView.Visibility = ViewStates.Gone;
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            if (extras != null)
            {
                //Get the session
                _sessionID = extras.GetString(ClassMessagesController.SESSION_ID_KEY, string.Empty);
            }
        }

        #endregion

        #region Message loading

        private void LoadMessages()
        {
            this.ShowLoading();

            // _sessionID must already be set by PopulateFromExtras when OnCreate calls this
            // method.
            if (!string.IsNullOrWhiteSpace(_sessionID))
            {
                DortebexApp.Customer.Classes.GetMessages(_sessionID)
                    .ContinueWith(task =>
                    {
                        this.HideLoading();

                        // This runs on the UI synchronization context. A null or empty result goes
                        // to RenderNoResults rather than binding an empty list.
                        if (task.Exception == null)
                        {
                            if (task.Result != null && task.Result.Count() > 0)
                            {
                                this.RenderResults(task.Result);
                            }
                            else
                            {
                                this.RenderNoResults();
                            }
                        }
                        else
                        {
                            this.HandleException(task.Exception);
                        }

                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                this.HideLoading();
                this.RenderNoResults();
            }
        }

        #endregion

        #region Rendering

        private void RenderResults(IList<Notification> messages)
        {
            //Hide
            var loadingContainer = this.FindLinearLayout(Resource.Id.Messages_Layout_Loading);
            var resultsListView = this.FindListView(Resource.Id.Messages_ListView_Messages);

            //Populate
            resultsListView.Adapter = new MessagesAdapter(this, messages.ToArray());

            loadingContainer.Visibility = ViewStates.Gone;
            resultsListView.Visibility = ViewStates.Visible;
        }

        private void RenderNoResults()
        {
            //Hide 
            var loadingContainer = this.FindLinearLayout(Resource.Id.Messages_Layout_Loading);
            var resultsListView = this.FindListView(Resource.Id.Messages_ListView_Messages);

            // The empty state makes the loading container visible and hides the list.
            loadingContainer.Visibility = ViewStates.Visible;
            resultsListView.Visibility = ViewStates.Gone;
        }

        #endregion

    }
}
