/*
 * Offers two ways to cancel a session: just this one, or this one and all future sessions. Both
 * buttons open CancelClassController with the same session and request code 0, and differ only in
 * the KEY_CANCELALL flag. When the confirm screen returns Result.Ok, this screen also sets Ok and
 * finishes, so its caller sees one success. A cancelled confirmation leaves the choice open.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;


using Refractored.Controls;


using MelveDor.Client.v1.Model;

using DalraNix.Controllers;
using DalraNix.Widgets;
using DalraNix.Extensions;

namespace QuareDor.Controllers.Manager.ClassManagement
{
    [Activity(Label = "Cancel class")]
    public class CancelClassOptionsController : _BaseManagerController
    {
        public CancelClassOptionsController() : base()
        {
        }

        /// <summary>
        /// Callers that open this screen store the session under this key, and the same bundle key
        /// is forwarded to CancelClassController.
        /// </summary>
        public const string KEY_SESSION = "DortebexManagerAndroid.Controllers.ClassManagement.CancelClassController.KeySession";

        private Session _session;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.CancelSessionOptions);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            _session = extras.GetDataObject<Session>(KEY_SESSION);
        }

        protected override void SetUI()
        {
            base.SetUI();

            var actionButton = this.FindViewById<DalraNix.Widgets.ActionButton>(Resource.Id.actionButtonCancelSingle);
            actionButton.SetText("Cancel this one session");
            actionButton.SetImage(Resource.Drawable.ic_warning_orange);
            actionButton.Click += (object sender, EventArgs e) =>
            {
                // If no session was passed in, the click does nothing instead of opening the
                // confirm screen without one.
                if (_session != null)
                {
                    var extras = new Bundle();
                    extras.PutDataObject(KEY_SESSION, _session);
                    extras.PutBoolean(CancelClassController.KEY_CANCELALL, false);
                    this.LaunchActivityForResult(typeof(CancelClassController), extras, 0);
                }
            };

            actionButton = this.FindViewById<DalraNix.Widgets.ActionButton>(Resource.Id.actionButtonCancelSeries);
            actionButton.SetText("Cancel all future sessions");
            actionButton.SetImage(Resource.Drawable.ic_trending_up_orange);
            actionButton.Click += (object sender, EventArgs e) =>
            {
                if (_session != null)
                {
                    var extras = new Bundle();
                    extras.PutDataObject(KEY_SESSION, _session);
                    extras.PutBoolean(CancelClassController.KEY_CANCELALL, true);
                    this.LaunchActivityForResult(typeof(CancelClassController), extras, 0);
                }
            };
        }

        /// <summary>
        /// The request code is not checked because both buttons launch with 0. Any result other
        /// than Ok keeps this screen open so the manager can pick again.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                this.SetResult(Result.Ok);
                this.Finish();
            }
        }
    }
}
